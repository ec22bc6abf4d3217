/*
 * Shows one shared modal dialog on the message layer with a title, body text, and either a single
 * centred OK button or an OK/Cancel pair. The static Open stores the text, mode and callbacks on
 * the singleton instance, disables character dragging and opens the window. OnActive then calls
 * Refresh, which applies those values to the widgets looked up in OnStart. Each button handler
 * plays the click sound, re-enables dragging and closes the window before it invokes the stored
 * callback.
 */
using UnityEngine;

public class MessageBox : SingletonWindow<MessageBox>
{
    public MessageBox()
        : base(GuiDefine.LayerType.Message)
    {
    }

    public override string Bundle { get { return "MessageBox"; } }
    /// <summary>
    /// Write-only. The handler receives whatever array was passed as okArgs to Open, which may be
    /// null.
    /// </summary>
    public System.Action<System.Array> handleOk { set { this.m_handle_ok = value; } }
    public Utils.VoidHandle handleCancel { set { this.m_handle_cancel = value; } }
    public Mode mode { get { return this.m_mode; } set { this.m_mode = value; } }

    protected override void OnStart()
    {
        base.OnStart();

        // Both sure buttons share the OK handler, and Refresh decides which of them is visible.
        this.Register("btn_sure").onClick = this.OnClickOk;
        this.Register("btn_cancel").onClick = this.OnClickCancel;
        this.Register("btn_sure2").onClick = this.OnClickOk;
        // The close button also runs the cancel callback, but it is hidden right after and nothing
        // here shows it again.
        this.Register("btn_close").onClick = this.OnClickClose;

        this.Find("btn_close").SetActive(false);
        this.m_go_cancel = this.Find("btn_cancel");
        this.m_go_ok = this.Find("btn_sure");
        this.m_go_ok_middle = this.Find("btn_sure2");

        this.m_lab_title = this.Find<UILabel>("lab_title");
        this.m_lab_text = this.Find<UILabel>("lab_text");

        // All buttons start hidden, and Refresh shows the ones that match the mode once the window
        // becomes active.
        this.m_go_cancel.SetActive(false);
        this.m_go_ok.SetActive(false);
        this.m_go_ok_middle.SetActive(false);


    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if (active)
            this.Refresh();

        return;
    }

    void OnClickClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        LevelTouch.DragCharacterEnable = true;
        this.Close();
        if (this.m_handle_cancel != null)
            this.m_handle_cancel();

        return;
    }

    void OnClickOk(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        LevelTouch.DragCharacterEnable = true;
        this.Close();

        // The callback runs after Close and receives the args array that Open stored.
        if (this.m_handle_ok != null)
            this.m_handle_ok(this.m_handle_ok_args);

        return;
    }

    void OnClickCancel(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        LevelTouch.DragCharacterEnable = true;
        this.Close();
        if (this.m_handle_cancel != null)
            this.m_handle_cancel();

        return;
    }

    void Refresh()
    {
        // Ok mode hides the sure/cancel pair and shows only the sure2 button, while OkCancel shows
        // the pair and hides sure2.
        if (this.m_mode == Mode.OkCancel)
        {
            this.m_go_cancel.SetActive(true);
            this.m_go_ok.SetActive(true);
            this.m_go_ok_middle.SetActive(false);
        }
        else if (this.m_mode == Mode.Ok)
        {
            this.m_go_cancel.SetActive(false);
            this.m_go_ok.SetActive(false);
            this.m_go_ok_middle.SetActive(true);
        }

        this.m_lab_title.text = this.m_title;
        (this.m_lab_text as TextPicture_UILabel).srcText = this.m_text;

        return;
    }

    public enum Mode
    {
        Ok,
        OkCancel,
    }

    public static void Open(string title, string message, Mode mode = Mode.OkCancel, System.Action<System.Array> handleOk = null, System.Array okArgs = null,Utils.VoidHandle handleCancel = null)
    {
        // An '@' in the message acts as a line-break marker, so "Line1@Line2" becomes two lines.
        message = message.Replace('@', '\n');
        // Each call overwrites every field, so an omitted callback becomes null rather than
        // keeping one from an earlier call.
        MessageBox.Instance.m_title = title;
        MessageBox.Instance.m_text = message;
        MessageBox.Instance.mode = mode;
        MessageBox.Instance.handleOk = handleOk;
        MessageBox.Instance.m_handle_ok_args = okArgs;
        MessageBox.Instance.handleCancel = handleCancel;
        // Dragging stays disabled until one of the button handlers re-enables it.
        LevelTouch.DragCharacterEnable = false;
        MessageBox.Instance.Open();

        return;
    }

    System.Action<System.Array> m_handle_ok;
    System.Array m_handle_ok_args;
    Utils.VoidHandle m_handle_cancel;

    GameObject m_go_cancel;
    GameObject m_go_ok;
    GameObject m_go_ok_middle;
    UILabel m_lab_title;
    UILabel m_lab_text;
    string m_text = string.Empty;
    string m_title = string.Empty;
    Mode m_mode = Mode.OkCancel;
};
