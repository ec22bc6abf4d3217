// HOTween (Holoville) stand-in: the ease types and their curves (Holoville.HOTween.EaseType, Holoville.HOTween.Core.Easing).
using System;

namespace Holoville.HOTween
{
    /// <summary>The shape of a tween's progress over its duration.</summary>
    public enum EaseType
    {
        Linear,
        EaseInSine, EaseOutSine, EaseInOutSine,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart,
        EaseInQuint, EaseOutQuint, EaseInOutQuint,
        EaseInExpo, EaseOutExpo, EaseInOutExpo,
        EaseInCirc, EaseOutCirc, EaseInOutCirc,
        EaseInElastic, EaseOutElastic, EaseInOutElastic,
        EaseInBack, EaseOutBack, EaseInOutBack,
        EaseInBounce, EaseOutBounce, EaseInOutBounce,
    }
}

namespace Holoville.HOTween.Core.Easing
{
    /// <summary>
    /// Maps the linear progress t (0..1) of a tween to its eased progress. Every curve starts at 0
    /// and ends at 1; the Back and Elastic curves overshoot in between.
    /// </summary>
    public static class EaseCurves
    {
        /// <summary>
        /// Every Back curve here uses this fixed overshoot, which is HOTween's default; HOTween
        /// lets each tween set its own overshoot.
        /// </summary>
        const float BackOvershoot = 1.70158f;

        public static float Evaluate(EaseType ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseInSine: return 1f - MathF.Cos(t * MathF.PI * 0.5f);
                case EaseType.EaseOutSine: return MathF.Sin(t * MathF.PI * 0.5f);
                case EaseType.EaseInOutSine: return 0.5f * (1f - MathF.Cos(t * MathF.PI));
                case EaseType.EaseInQuad: return In(t, 2);
                case EaseType.EaseOutQuad: return Out(t, 2);
                case EaseType.EaseInOutQuad: return InOut(t, 2);
                case EaseType.EaseInCubic: return In(t, 3);
                case EaseType.EaseOutCubic: return Out(t, 3);
                case EaseType.EaseInOutCubic: return InOut(t, 3);
                case EaseType.EaseInQuart: return In(t, 4);
                case EaseType.EaseOutQuart: return Out(t, 4);
                case EaseType.EaseInOutQuart: return InOut(t, 4);
                case EaseType.EaseInQuint: return In(t, 5);
                case EaseType.EaseOutQuint: return Out(t, 5);
                case EaseType.EaseInOutQuint: return InOut(t, 5);
                case EaseType.EaseInExpo: return MathF.Pow(2f, 10f * (t - 1f));
                case EaseType.EaseOutExpo: return 1f - MathF.Pow(2f, -10f * t);
                case EaseType.EaseInOutExpo:
                    return t < 0.5f ? 0.5f * MathF.Pow(2f, 20f * t - 10f) : 1f - 0.5f * MathF.Pow(2f, 10f - 20f * t);
                case EaseType.EaseInCirc: return 1f - MathF.Sqrt(1f - t * t);
                case EaseType.EaseOutCirc: return MathF.Sqrt(1f - (1f - t) * (1f - t));
                case EaseType.EaseInOutCirc:
                    return t < 0.5f ? 0.5f * (1f - MathF.Sqrt(1f - 4f * t * t))
                                    : 0.5f * (1f + MathF.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)));
                case EaseType.EaseInElastic: return 1f - ElasticOut(1f - t);
                case EaseType.EaseOutElastic: return ElasticOut(t);
                case EaseType.EaseInOutElastic:
                    return t < 0.5f ? 0.5f * (1f - ElasticOut(1f - 2f * t)) : 0.5f * (1f + ElasticOut(2f * t - 1f));
                case EaseType.EaseInBack: return BackIn(t, BackOvershoot);
                case EaseType.EaseOutBack: return 1f - BackIn(1f - t, BackOvershoot);
                case EaseType.EaseInOutBack:
                    {
                        float s = BackOvershoot * 1.525f;
                        return t < 0.5f ? 0.5f * BackIn(2f * t, s) : 0.5f * (2f - BackIn(2f - 2f * t, s));
                    }
                case EaseType.EaseInBounce: return 1f - BounceOut(1f - t);
                case EaseType.EaseOutBounce: return BounceOut(t);
                case EaseType.EaseInOutBounce:
                    return t < 0.5f ? 0.5f * (1f - BounceOut(1f - 2f * t)) : 0.5f * (1f + BounceOut(2f * t - 1f));
                default: return t;
            }
        }

        static float In(float t, int power) { return MathF.Pow(t, power); }

        static float Out(float t, int power) { return 1f - MathF.Pow(1f - t, power); }

        static float InOut(float t, int power)
        {
            return t < 0.5f ? 0.5f * MathF.Pow(2f * t, power) : 1f - 0.5f * MathF.Pow(2f - 2f * t, power);
        }

        /// <summary>Pulls back below 0 first, then rises to 1 (cubic with an overshoot term).</summary>
        static float BackIn(float t, float s) { return t * t * ((s + 1f) * t - s); }

        /// <summary>A decaying sine that settles at 1.</summary>
        static float ElasticOut(float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            // The period here is fixed at 0.3 of the duration and the amplitude at 1, which are
            // HOTween's defaults; HOTween lets each tween set both.
            const float period = 0.3f;
            return MathF.Pow(2f, -10f * t) * MathF.Sin((t - period / 4f) * (2f * MathF.PI) / period) + 1f;
        }

        /// <summary>Four parabolic arcs of falling height, the last landing on 1.</summary>
        static float BounceOut(float t)
        {
            const float k = 7.5625f;
            if (t < 1f / 2.75f) return k * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return k * t * t + 0.984375f;
        }
    }
}
