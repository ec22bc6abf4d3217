/*
 * Top HUD bar showing gold, diamonds and vigor, with a vigor-recovery countdown and buy buttons.
 * It slides in and out like the top-right strip. IsOpened is false while a slide runs, so
 * DoRefresh and the buy buttons do nothing mid-tween. OnUpdate forwards every frame to
 * VigorCountDown, which throttles itself.
 */
using System;
using static Holoville.HOTween.Core.TweenDelegate;
using UnityEngine;
using Cmd;

public class MainFrameTopWindow : SingletonWindow<MainFrameTopWindow> 
{
	private VigorCountDown _vigorCountDown;
	private GameObject _tweenerGo;
	private bool _isTweening;

	public MainFrameTopWindow () : base (GuiDefine.LayerType.Menu)
	{
	}
	
	public override string Bundle
	{
		get
		{
			return "MainFrameTopWindow";
		}
	}
	
	/// <summary>
	/// _isTweening is set when tweenFade starts and cleared in its completion callback.
	/// </summary>
	public override bool IsOpened
	{
		get
		{
			return base.IsOpened && !_isTweening;
		}
	}
	
	protected override void OnActive (bool active)  
	{
		base.OnActive (active);
		if (active)
		{
			tweenFade(true);
			Refresh();
		}
	}
	
	public override void Close()
	{
		tweenFade(false, base.Close);
	}
	
	public static void DoRefresh()
	{
		if(MainFrameTopWindow.Instance != null && MainFrameTopWindow.Instance.IsOpened)
			MainFrameTopWindow.Instance.Refresh();
	}
	
	public void Refresh()
	{
		setGoldLabel(Singleton<User>.Instance.gold);
		setDiamondLabel(Singleton<User>.Instance.diamond);
		int infinite = Singleton<User>.Instance.infiniteVigorLeftTime;
		// A positive infiniteVigorLeftTime shows the "None" text and the Max sprite instead of the
		// vigor number.
		if (infinite > 0)
		{
			SingletonWindow<MainFrameTopWindow>.Instance.setVigorLabel("None");
			Find<UISprite>("AnchorT/Top/Max").enabled = true;
		}
		else
		{
			Find<UISprite>("AnchorT/Top/Max").enabled = false;
            setVigorLabel(Singleton<User>.Instance.vigor.ToString());
        }
	}
	
	protected override void OnStart ()  
	{
		base.OnStart ();
		_tweenerGo = Find("AnchorT/Top");
		_vigorCountDown = new VigorCountDown(Find("AnchorT/Top/PowerRecover"), Find<UILabel>("AnchorT/Top/PowerRecover/Label"));
		_isTweening = false;
		Register("AnchorT/Top/BTN-AddCoin").onClick += onAddGoldClick;
		Register("AnchorT/Top/BTN-AddDiamond").onClick += onAddDiamondClick;
		Register("AnchorT/Top/BTN-AddPower").onClick += onAddVigorClick;
	}
	
	protected override void OnUpdate ()  
	{
		base.OnUpdate ();
		_vigorCountDown.OnUpdate();
	}
	
	private void setGoldLabel(int newGold)
	{
		SetUILabel("AnchorT/Top/LB-Coin", newGold.ToString());
	}
	
	private void setDiamondLabel(int newDiamond)
	{
		SetUILabel("AnchorT/Top/LB-Diamond", newDiamond.ToString());
	}
	
	private void setVigorLabel(string newVigor)
	{
		SetUILabel("AnchorT/Top/LB-Power", newVigor);
	}
	
	private Holoville.HOTween.Tweener tweenFade(bool fadeIn, Action onComplete = null)
	{
		if(_tweenerGo == null)
		{
			if(onComplete != null)
				onComplete();
			return null;
		}
		// Cleared only by the completion callback, after onComplete has run.
		_isTweening = true;
		TweenCallback callback = ()=>{
			if(onComplete != null)
				onComplete();
			_isTweening = false;
		};
		if(fadeIn)
		{
			// A y above 0 means a slide-out left the bar raised, so it tweens back to zero;
			// otherwise it animates from y 70 to where it is.
			if(_tweenerGo.transform.localPosition.y > 0)
				return Holoville.HOTween.HOTween.To(_tweenerGo.transform, 0.5f, new Holoville.HOTween.TweenParms()
				        .Prop("localPosition", Vector3.zero)
				        .Ease(Holoville.HOTween.EaseType.EaseOutCubic)
				        .OnComplete(callback)
				        );
			else
				return Holoville.HOTween.HOTween.From(_tweenerGo.transform, 0.5f, new Holoville.HOTween.TweenParms()
				        .Prop("localPosition", new Vector3(0f, 70f, 0f))
				        .Ease(Holoville.HOTween.EaseType.EaseOutCubic)
				        .OnComplete(callback)
				        );
		}
		else
		{
			return Holoville.HOTween.HOTween.To(_tweenerGo.transform, 0.5f, new Holoville.HOTween.TweenParms()
			        .Prop("localPosition", new Vector3(0f, 70f, 0f))
			        .Ease(Holoville.HOTween.EaseType.EaseOutCubic)
			        .OnComplete(callback)
			        );
		}
	}
	
	private void onAddGoldClick(GameObject go)
	{
		if(!IsOpened)
			return;
		SoundManager.PlayBtnClickSnd();
		// 弹出购买界面，跳转到金币栏
		SingletonWindow<PurchaseWindow>.Instance.OpenGold();
	}
	
	private void onAddDiamondClick(GameObject go)
	{
		if(!IsOpened)
			return;
		SoundManager.PlayBtnClickSnd();
		// 弹出购买界面，跳转到钻石栏
		SingletonWindow<PurchaseWindow>.Instance.OpenDiamond();
		// After opening the diamond tab, a count command with data id 6 is sent through Framework.
		OpenPurchaseWindowCountCmd cmd = new OpenPurchaseWindowCountCmd();
		cmd.data.id = 6;
		Framework.Send(cmd);
	}
	
	private void onAddVigorClick(GameObject go)
	{
		if(!IsOpened)
			return;
		SoundManager.PlayBtnClickSnd();
		// 弹出购买界面，跳转到体力栏
		SingletonWindow<PurchaseWindow>.Instance.OpenTili();
	}
	
	/// <summary>
	/// Updates the recovery countdown on every 15th frame and mirrors Refresh's infinite-vigor
	/// display.
	/// </summary>
	private class VigorCountDown
	{
		private GameObject _go;
		private UILabel _countDownLabel;
		public VigorCountDown(GameObject go, UILabel label)
		{
			this._go = go;
			_countDownLabel = label;
		}
		
		public void OnUpdate()
		{
			if(Time.frameCount % 15 != 0)
				return;
			int infiniteLeft = Singleton<User>.Instance.infiniteVigorLeftTime;
			if(infiniteLeft > 0)
			{
				SingletonWindow<MainFrameTopWindow>.Instance.setVigorLabel("None");
				SingletonWindow<MainFrameTopWindow>.Instance.Find<UISprite>("AnchorT/Top/Max").enabled = true;
				_go.SetActive(false);
				return;
			}
			SingletonWindow<MainFrameTopWindow>.Instance.Find<UISprite>("AnchorT/Top/Max").enabled = false;
			// Seconds left until the next recovery, from the user's timestamp minus the clock. For
			// example, 125 shows "02:05", and 6000 shows "100:00" because d2 only pads.
			int left = Singleton<User>.Instance.user.vigor_recover_timestamp - (int)Singleton<Clock>.Instance.seconds;
			if(left > 0)
			{
				if(!_go.activeSelf)
					_go.SetActive(true);
				_countDownLabel.text = string.Format("{0:d2}:{1:d2}", left / 60, left % 60);
			}
			else
			{
				// At zero or below, the countdown is hidden.
				_go.SetActive(false);
			}
		}
	}
}
