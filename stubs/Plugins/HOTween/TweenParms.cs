// HOTween (Holoville) stand-in: TweenParms, the fluent description of a tween.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    /// <summary>What a tween moves and how: built by chained calls, then passed to HOTween.To or From.</summary>
    public class TweenParms
    {
        internal sealed class PropSpec
        {
            public string name;
            public object value;
            public bool relative;
        }

        internal readonly List<PropSpec> m_props = new List<PropSpec>();
        internal EaseType m_ease = EaseType.EaseOutQuad;
        internal float m_delay;
        internal TweenDelegate.TweenCallback m_onComplete;

        /// <summary>Tweens the public field or property <paramref name="propName"/> of the target to <paramref name="endValue"/>.</summary>
        public TweenParms Prop(string propName, object endValue) { return Prop(propName, endValue, false); }

        /// <summary>As Prop, with the end value taken as an offset from the start value when <paramref name="isRelative"/>.</summary>
        public TweenParms Prop(string propName, object endValue, bool isRelative)
        {
            m_props.RemoveAll(p => p.name == propName);
            m_props.Add(new PropSpec { name = propName, value = endValue, relative = isRelative });
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            m_ease = easeType;
            return this;
        }

        /// <summary>Seconds of game time before the tween starts moving.</summary>
        public TweenParms Delay(float delay)
        {
            m_delay = delay < 0f ? 0f : delay;
            return this;
        }

        /// <summary>Called once when the tween reaches its end (not when it is killed).</summary>
        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            m_onComplete = function;
            return this;
        }
    }
}
