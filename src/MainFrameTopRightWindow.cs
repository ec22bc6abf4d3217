/*
 * Top-right HUD strip showing the player's nickname, level and experience. It slides in from above
 * when activated and slides out before closing. Close defers base.Close until the slide-out tween
 * completes, and DoRefresh redraws only while the window is open.
 */
using UnityEngine;
using System;

public class MainFrameTopRightWindow : SingletonWindow<MainFrameTopRightWindow> 
{
	private GameObject _tweenerGo;
	private bool _isTweening;

	public MainFrameTopRightWindow () : base (GuiDefine.LayerType.Menu)
	{
	}
	
	public override string Bundle
	{
		get
		{
			return "MainFrameTopRightWindow";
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
		if(MainFrameTopRightWindow.Instance != null && MainFrameTopRightWindow.Instance.IsOpened)
			MainFrameTopRightWindow.Instance.Refresh();
	}
	
	public void Refresh()
	{
		setNickNameLabel(Singleton<User>.Instance.nickName);
		setLevelLabel(Singleton<User>.Instance.lv);
		// Level 100 or more counts as maxed and gets a fixed text and a full bar. Below that, exp
		// 250 of 1000 needed gives "250/1000" and 0.25; the float casts avoid integer division to
		// 0.
		setExperienceLabel(Singleton<User>.Instance.lv >= 100 ? "已满级" : string.Format("{0:d}/{1:d}", Singleton<User>.Instance.exp, ConfigUserLvDataMgr.Get(Singleton<User>.Instance.lv).cur_need_exp));
		setExperienceBar(Singleton<User>.Instance.lv >= 100 ? 1f : ((float)Singleton<User>.Instance.exp) / ((float)ConfigUserLvDataMgr.Get(Singleton<User>.Instance.lv).cur_need_exp));
	}
	
	protected override void OnStart ()  
	{
		base.OnStart ();
		_tweenerGo = Find("AnchorTR/TopRight");
		_isTweening = false;
	}
	
	private void setNickNameLabel(string nickName)
	{
		SetUILabel("AnchorTR/TopRight/LB-Nickname", nickName);
	}
	
	private void setLevelLabel(int lv)
	{
		SetUILabel("AnchorTR/TopRight/LB-Level", lv.ToString());
	}
	
	private void setExperienceLabel(string exp)
	{
		SetUILabel("AnchorTR/TopRight/LB-Experience", exp);
	}
	
	private void setExperienceBar(float val)
	{
		SetUISlider("AnchorTR/TopRight/BAR-Player", val);
	}
	
	/// <summary>
	/// With no tweened object yet, onComplete runs at once so Close still closes. Fade-in tweens to
	/// zero when y is above 0, the position a slide-out leaves; otherwise it animates from y 70 to
	/// the current spot. Fade-out tweens to y 70, and every slide takes 0.5 seconds.
	/// </summary>
	private Holoville.HOTween.Tweener tweenFade(bool fadeIn, Action onComplete = null)
	{
		if(_tweenerGo == null)
		{
			if(onComplete != null)
				onComplete();
			return null;
		}
		_isTweening = true;
		Holoville.HOTween.Core.TweenDelegate.TweenCallback callback = ()=>{
			if(onComplete != null)
				onComplete();
			_isTweening = false;
		};
		if(fadeIn)
		{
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
}
