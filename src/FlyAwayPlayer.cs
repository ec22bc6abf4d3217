/*
 * Makes sure a PlayerAnimatorController exists in Awake, so that Start can always play the
 * fly-away setup animation on it.
 */
using UnityEngine;

public class FlyAwayPlayer : MonoBehaviour
{
	[HideInInspector]
	public PlayerAnimatorController animCtrl;
	public ConfigPlayerData config;

	void Awake()
	{
		animCtrl = gameObject.GetComponent<PlayerAnimatorController>();
		if (animCtrl == null)
		{
			animCtrl = gameObject.AddComponent<PlayerAnimatorController>();
		}
	}

	void Start()
	{
		animCtrl.PlayFlyAwaySetout();
	}
}
