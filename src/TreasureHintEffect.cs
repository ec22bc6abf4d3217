/*
 * Relays hint-effect events to the treasure scene window, and on finish destroys its parent object
 * and unloads unused assets.
 */
using UnityEngine;

public class TreasureHintEffect : MonoBehaviour
{
	public void	OnShowItemIcon()
	{	
		SingletonWindow<TreasureSceneWindow>.Instance.OnShowItemIcon();	
	}
	
	public void OnUnShowItemIcon()
	{
		SingletonWindow<TreasureSceneWindow>.Instance.OnUnShowItemIcon();	
	}
	
	public void OnDestroySelf()
	{
		Destroy(transform.parent.gameObject);
		Resources.UnloadUnusedAssets();
	}
}
