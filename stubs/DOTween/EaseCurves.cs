// Stand-in for DOTween's ease equations (DOTween not available here): the usual formulas for the Ease values used.
using System;

namespace DG.Tweening.Core
{
    internal static class EaseCurves
    {
        // t runs from 0 to 1; the result is the eased fraction (OutBack overshoots past 1).
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutQuart:
                    {
                        float u = 1f - t;
                        return 1f - u * u * u * u;
                    }
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1.0));
                case Ease.OutBack:
                    {
                        const float s = 1.70158f;
                        float u = t - 1f;
                        return u * u * ((s + 1f) * u + s) + 1f;
                    }
            }
            return t;
        }
    }
}
