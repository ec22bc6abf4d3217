/*
 * Login screen that sends an account name to one of four fixed gateways. OnStart hides enter
 * buttons 1, 2 and 4, leaving only btn_enter3 visible, though all four handlers are registered.
 * Each handler needs a non-empty account, reports the login through InitDataEye, and only then
 * sets the uid, connects and calls SetTimeout.
 */
using UnityEngine;

public class LoginWindow : SingletonWindow<LoginWindow> 
{
	private UIInput m_inpAccount;
	private UIInput m_inpPassword;

	public LoginWindow () : base (GuiDefine.LayerType.Panel2)
	{
	}

	public override string Bundle
	{
		get
		{
			return "LoginWindow";
		}
	}

	protected override void OnStart ()  
	{
		base.OnStart ();
		Find("btn_enter1").SetActive(false);
		Find("btn_enter2").SetActive(false);
		Find("btn_enter4").SetActive(false);
		// Assigned with = rather than +=, so running OnStart again replaces each handler instead
		// of stacking it.
		Register ("btn_enter1").onClick = OnClickEnter1;
		Register ("btn_enter2").onClick = OnClickEnter2;
		Register ("btn_enter3").onClick = OnClickEnter3;
		Register ("btn_enter4").onClick = OnClickEnter4;

		m_inpAccount = this.Find<UIInput>("Account/input");
		m_inpPassword = this.Find<UIInput>("Password/input");
	}

	/// <summary>
	/// Buttons 1 to 4 differ only in the gateway endpoint they connect to.
	/// </summary>
	private void OnClickEnter1(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		if (string.IsNullOrEmpty (m_inpAccount.value))
			return;
		InitDataEye (m_inpAccount.value);
		Framework.Instance.service.uid = m_inpAccount.value;
		Framework.Instance.service.ConnectGateway("192.168.1.177", 7001);
		Framework.Instance.SetTimeout();
	}

	private void OnClickEnter2(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		if (string.IsNullOrEmpty (m_inpAccount.value))
			return;
		InitDataEye (m_inpAccount.value);
		Framework.Instance.service.uid = m_inpAccount.value;
		Framework.Instance.service.ConnectGateway("192.168.1.166", 7000);
		Framework.Instance.SetTimeout();
	}

	private void OnClickEnter3(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		if (string.IsNullOrEmpty (m_inpAccount.value))
			return;
		InitDataEye (m_inpAccount.value);
		Framework.Instance.service.uid = m_inpAccount.value;
		Framework.Instance.service.ConnectGateway("203.0.113.10", 7000);
		Framework.Instance.SetTimeout();
	}

	private void OnClickEnter4(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		if (string.IsNullOrEmpty (m_inpAccount.value))
			return;
		InitDataEye (m_inpAccount.value);
		Framework.Instance.service.uid = m_inpAccount.value;
		Framework.Instance.service.ConnectGateway("192.168.1.51", 7001);
		Framework.Instance.SetTimeout();
	}


	/// <summary>
	/// 数据眼账号登陆.
	/// </summary>
	/// <param name="user_id">User_id.</param>
	void InitDataEye (string user_id)
	{
		// The report mode is set before DCAccount.login receives the account name.
		DCAgent.setReportMode(DCReportMode.DC_AFTER_LOGIN);
		DCAccount.login (user_id);
	}
}
