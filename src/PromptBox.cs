/*
 * Shows a shared prompt dialog with a caption, message text, an OK button and a close button, each
 * with its own optional callback. The static Open fills the singleton's fields and opens the
 * window only if the instance exists. OnActive copies the text to the labels and, when a guide is
 * pending, starts the GUI guide for this bundle. Both button handlers re-enable character
 * dragging, close the window and then run their callback.
 */
using System;
using UnityEngine;

public class PromptBox : SingletonWindow<PromptBox>
{
    public PromptBox()
        : base(GuiDefine.LayerType.Message)
    {
    }

    public override string Bundle { get { return "PromptBox"; } }

    /// <summary>
    /// When Instance is null nothing happens: dragging is not disabled and neither callback will
    /// ever run.
    /// </summary>
    public static void Open(string msg, string caption = "提 示", Utils.VoidHandle okHandle = null, Utils.VoidHandle closeHandle = null)
    {
        if (Instance != null)
        {
            Instance._caption = caption;
            Instance._msg = msg.Replace('@', '\n');
            Instance._okHandle = okHandle;
            Instance._closeHandle = closeHandle;
            LevelTouch.DragCharacterEnable = false;
            Instance.Open();
        }
    }

    //事件绑定
    protected override void OnStart()
    {
        base.OnStart();
        // Handlers are appended with += rather than assigned.
        Register("BtnOk").onClick += _OnClickOk;
        Register("BtnClose").onClick += _OnClickClose;

        _okBtn = Find("BtnOk");
        _captionLabel = Find<UILabel>("Caption");
        _msgLabel = Find<UILabel>("Message");
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            _captionLabel.text = _caption;
            (_msgLabel as TextPicture_UILabel).srcText = _msg;
            // The bundle name identifies this window to the guide system.
            if (GuideWindow.HasGuide) GuideWindow.DoGuiGuide(Instance.Bundle);
        }
    }

    void _OnClickOk(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        LevelTouch.DragCharacterEnable = true;
        Close();
        if (_okHandle != null)
        {
            _okHandle();
        }
    }

    void _OnClickClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        LevelTouch.DragCharacterEnable = true;
        Close();
        if (_closeHandle != null)
        {
            _closeHandle();
        }
    }

    /// <summary>
    /// Sends an unlock request with cost type 1 for the character selected in LevelWindow, falling
    /// back to id 10002 when that window has no instance. It then starts the framework timeout and
    /// closes the box exactly as the close button would, which includes running the close callback.
    /// </summary>
    void guideBuyCharacterToKupao()
    {
        var cmd = new Cmd.UnlockPlayerUserCmd();
        cmd.data.base_id = (SingletonWindow<LevelWindow>.Instance == null) ? 10002 : SingletonWindow<LevelWindow>.Instance.CurrentSelectedCharacterID;
        cmd.data.cost_type = 1;
        Framework.Send(cmd);
        Framework.Instance.SetTimeout();
        this._OnClickClose(_okBtn);
    }

    UILabel _captionLabel;
    UILabel _msgLabel;
    GameObject _okBtn;
    Utils.VoidHandle _okHandle;
    Utils.VoidHandle _closeHandle;
    string _caption;
    string _msg;
};
