/*
 * Turns left and right swipes into character switches on the avatar page, with a scroll sound, but
 * only while the character window is open and not scrolling and no guide window is showing.
 */
using UnityEngine;

public class TeamSwipeController : MonoBehaviour
{
	
	void OnSwipe(SwipeGesture gesture)
	{
        if (!CharacterWindow.Instance.IsOpened || CharacterWindow.Instance.IsScrolling)
            return;
        if (GuideWindow.Instance != null && GuideWindow.Instance.IsOpened)
        {
            return;
        }
		
		if(gesture.Direction == FingerGestures.SwipeDirection.Left)
		{
			SoundManager.PlayCharScrollingSnd();
			CharacterWindow.AvatarPage.Instance.SwipeCharacter(true);
		}
		else if(gesture.Direction == FingerGestures.SwipeDirection.Right)
		{
			SoundManager.PlayCharScrollingSnd();
			CharacterWindow.AvatarPage.Instance.SwipeCharacter(false);		
		}


	}
}
