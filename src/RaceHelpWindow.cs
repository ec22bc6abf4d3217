/*
 * Help window for the races. On start it binds the close button and fills the content label from
 * tip 23001, turning each '@' in that text into a line break. Refresh only checks that the window
 * exists and has finished loading, then returns.
 */
using System;
using UnityEngine;
using protobuf;
using Cmd;


public class RaceHelpWindow : SingletonWindow<RaceHelpWindow>
{

    //=============================================
    // 私有数据
    //=============================================
    // 无

    //=============================================
    // 重载IWindow的接口
    //=============================================
    public RaceHelpWindow()
        : base(GuiDefine.LayerType.Panel2)
    {
    }

    public override string Bundle
    {
        get
        {
            return @"RaceHelpWindow";
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        //绑定相关按钮事件
        Register(@"AnchorCenter/BG/BTN_Close").onClick = OnClickClose;

        //内容文字替换
        ConfigTipsData tempTipsData = ConfigTipsDataMgr.Get(23001);

        // The config text marks line breaks with '@', so "a@b" shows as two lines.
        string tempString = tempTipsData.content.Replace('@', '\n');
        SetUILabel(@"AnchorCenter/BG/LB_Content", tempString);
    }

    private void OnClickClose(GameObject go)
    {
        SoundManager.PlayBtnClickSnd();
        SingletonWindow<RaceHelpWindow>.Instance.Close();
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if (active == true)
        {
            Refresh();
        }
    }

    public static void Refresh()
    {
        if (SingletonWindow<RaceHelpWindow>.Instance == null || !SingletonWindow<RaceHelpWindow>.Instance.Done)
            return;
    }
}
