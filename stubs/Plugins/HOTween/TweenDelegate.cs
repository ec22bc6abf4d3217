// HOTween (Holoville) stand-in: the callback delegate types (Holoville.HOTween.Core.TweenDelegate).
namespace Holoville.HOTween.Core
{
    /// <summary>Holds the delegate types that tween callbacks use.</summary>
    public static class TweenDelegate
    {
        /// <summary>A callback without arguments, such as OnComplete.</summary>
        public delegate void TweenCallback();
    }
}
