/*
 * Lets the player pick a nickname: the input is prefilled with a random name from
 * ConfigNameDataMgr, which the random button can replace. The OK button checks the text before
 * sending a name change command and moving on to RaceJoinWindow.
 */
using UnityEngine;

public class SetNameWindow : SingletonWindow<SetNameWindow>
{
	private UIInput _input;

	public SetNameWindow()
		: base(GuiDefine.LayerType.Panel2)
	{
	}

	public override string Bundle
	{
		get
		{
			return "SetNameWindow";
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
		_input = Find<UIInput>("AnchorCenter/Input");
		EventDelegate.Add(_input.onChange, onInputChange);
		Register("AnchorCenter/BtnOk").onClick = onModifyNickname;
		Register("AnchorCenter/BtnClose").onClick = onBtnClose;
		Register("AnchorCenter/BtnRandomName").onClick = onRandomName;
	}

	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		// OnActive runs for hiding as well as showing, and both reset the input to a new random
		// name.
		_input.value = ConfigNameDataMgr.GetRandomName();
	}

	public override void Close()
	{
		base.Close();
	}

	private void onInputChange()
	{
		if (Utils.IsNullOrWhiteSpace(_input.label.text))
		{
			return;
		}
		if (ConfigNameFilterDataMgr.Contains(_input.label.text))
		{
			return;
		}
		int byteCount = Utils.GetByteCount(_input.label.text);
		if (byteCount > 16)
		{
			return;
		}
	}

	private void onModifyNickname(GameObject go)
	{
		// The checks read the label's displayed text: blank text is silently ignored, while a name
		// found in ConfigNameFilterDataMgr or longer than 16 bytes by Utils.GetByteCount shows a
		// message box and keeps the window open.
		if (Utils.IsNullOrWhiteSpace(_input.label.text))
		{
			return;
		}
		if (ConfigNameFilterDataMgr.Contains(_input.label.text))
		{
			MessageBox.Open("名字非法", "请输入合法的昵称！", MessageBox.Mode.Ok);
			return;
		}
		int byteCount = Utils.GetByteCount(_input.label.text);
		if (byteCount > 16)
		{
			MessageBox.Open("名字非法", "请输入合适长度的昵称！", MessageBox.Mode.Ok);
			return;
		}
		// The name goes in the command's data.id field; after sending and calling
		// Framework.SetTimeout, the window closes and RaceJoinWindow opens without waiting for a
		// reply.
		Cmd.ChangeNameUserCmd changeNameUserCmd = new Cmd.ChangeNameUserCmd();
		changeNameUserCmd.data.id = _input.label.text;
		Framework.Send(changeNameUserCmd);
		Framework.Instance.SetTimeout();
		Close();
		SingletonWindow<RaceJoinWindow>.Instance.Open();
	}

	private void onRandomName(GameObject go)
	{
		_input.value = ConfigNameDataMgr.GetRandomName();
	}

	private void onBtnClose(GameObject go)
	{
		Close();
	}
}
