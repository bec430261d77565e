// Stand-in for DOTween's DG.Tweening.Tween (DOTween not available here): the timing of one tween (delay, duration, ease, loops, timeScale, OnComplete).
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        // Speed of this tween alone: 2 plays it twice as fast.
        public float timeScale = 1f;

        private const double Eps = 1e-5;

        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        // DOTween's default ease.
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal TweenCallback onComplete;
        internal bool active = true;

        // Reads the start values (once, when the delay is over), then sets the eased fraction.
        internal Action startup;
        internal Action<float> apply;

        private double delayElapsed;
        private double elapsed;
        private bool started;

        internal bool IsInfinite
        {
            get { return loops < 0; }
        }

        private int LoopCount
        {
            get { return loops == 0 ? 1 : loops; }
        }

        internal void Advance(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed + Eps < delay)
                    return;
                dt = (float)Math.Max(0.0, delayElapsed - delay);
                delayElapsed = delay;
            }
            Startup();
            elapsed += dt;
            if (!IsInfinite && elapsed + Eps >= (double)duration * LoopCount)
            {
                Complete();
                return;
            }
            if (IsInfinite && duration > 0f && elapsed >= 2.0 * duration)
                elapsed -= 2.0 * duration * Math.Floor(elapsed / (2.0 * duration));
            if (duration <= 0f)
            {
                GotoFraction(0, 1f);
                return;
            }
            int loop = (int)Math.Floor(elapsed / duration);
            GotoFraction(loop, (float)((elapsed - loop * (double)duration) / duration));
        }

        // Jumps to the end of the last loop, stops the tween and calls OnComplete.
        internal void Complete()
        {
            Startup();
            GotoFraction(LoopCount - 1, 1f);
            DOTween.Remove(this);
            if (onComplete != null)
                onComplete();
        }

        private void Startup()
        {
            if (started)
                return;
            started = true;
            if (startup != null)
                startup();
        }

        private void GotoFraction(int loop, float fraction)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                fraction = 1f - fraction;
            apply(EaseCurves.Evaluate(ease, fraction));
        }
    }

    public class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }
}
