// Stand-in for DOTween's DG.Tweening.ShortcutExtensions and its UI module (DOTween not available here): the DO* shortcuts the scripts call.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static T Start<T>(T t, object target, float duration, Action startup, Action<float> apply) where T : Tween
        {
            t.target = target;
            t.duration = duration;
            t.startup = startup;
            t.apply = apply;
            DOTween.Add(t);
            return t;
        }

        private static float Lerp(float from, float to, float e)
        {
            return from + (to - from) * e;
        }

        /// <summary>
        /// snapping is ignored in this stub, as in DOMoveX and DOMoveY, unlike DOTween, where true
        /// rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Tweener t = new Tweener();
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return Start(t, target, duration,
                () => { from = target.position; to = t.isRelative ? from + endValue : endValue; },
                e => target.position = from + (to - from) * e);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Tweener t = new Tweener();
            float from = 0f, to = 0f;
            return Start(t, target, duration,
                () => { from = target.position.x; to = t.isRelative ? from + endValue : endValue; },
                e => { Vector3 p = target.position; p.x = Lerp(from, to, e); target.position = p; });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Tweener t = new Tweener();
            float from = 0f, to = 0f;
            return Start(t, target, duration,
                () => { from = target.position.y; to = t.isRelative ? from + endValue : endValue; },
                e => { Vector3 p = target.position; p.y = Lerp(from, to, e); target.position = p; });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener();
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return Start(t, target, duration,
                () => { from = target.localScale; to = t.isRelative ? from + endValue : endValue; },
                e => target.localScale = from + (to - from) * e);
        }

        // Turns to the end angles the short way round (by the given angles when relative).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener();
            Vector3 from = Vector3.zero, change = Vector3.zero;
            return Start(t, target, duration,
                () =>
                {
                    from = target.eulerAngles;
                    change = t.isRelative ? endValue
                        : new Vector3(ShortAngle(endValue.x - from.x), ShortAngle(endValue.y - from.y), ShortAngle(endValue.z - from.z));
                },
                e => target.rotation = Quaternion.Euler(from + change * e));
        }

        private static float ShortAngle(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f) degrees -= 360f;
            if (degrees < -180f) degrees += 360f;
            return degrees;
        }

        // Walks from the target's position through the waypoints along straight segments, at an
        // even speed along the whole length.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            TweenerCore<Vector3, Path, PathOptions> t = new TweenerCore<Vector3, Path, PathOptions>();
            // pathType is kept but never changes the walk, and resolution is unused, unlike
            // DOTween, where a CatmullRom path curves through the waypoints.
            t.endValue = new Path(pathType, path);
            t.plugOptions.mode = pathMode;
            return Start(t, target, duration,
                () => t.endValue.Build(target.position, t.plugOptions.isClosedPath),
                e =>
                {
                    Vector3 position = t.endValue.GetPoint(e);
                    target.position = position;
                    if (t.plugOptions.hasLookAt)
                        LookAlong(target, t.endValue, e, position, t.plugOptions);
                });
        }

        // Faces the target (its X axis, turning around Z) towards the point lookAhead further on.
        private static void LookAlong(Transform target, Path path, float e, Vector3 position, PathOptions options)
        {
            float ahead = e + options.lookAhead;
            Vector3 from = position, to;
            if (ahead <= 1f)
                to = path.GetPoint(ahead);
            else if (options.isClosedPath)
                to = path.GetPoint(ahead - 1f);
            else
            {
                from = path.GetPoint(Math.Max(0f, e - options.lookAhead));
                to = position;
            }
            float dx = to.x - from.x, dy = to.y - from.y;
            if (dx * dx + dy * dy < 1e-12f)
                return;
            // In DOTween the target's forward axis faces the look-ahead point, and Full3D turns it
            // in 3D; here the X axis faces it, turning only around Z, whatever the mode.
            target.rotation = Quaternion.Euler(0f, 0f, (float)(Math.Atan2(dy, dx) * 180.0 / Math.PI));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            Tweener t = new Tweener();
            float from = 0f, to = 0f;
            return Start(t, target, duration,
                () => { from = target.alpha; to = t.isRelative ? from + endValue : endValue; },
                e => target.alpha = Lerp(from, to, e));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            Tweener t = new Tweener();
            float from = 0f, to = 0f;
            return Start(t, target, duration,
                () => { from = target.color.a; to = t.isRelative ? from + endValue : endValue; },
                e => { Color c = target.color; c.a = Lerp(from, to, e); target.color = c; });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            Tweener t = new Tweener();
            float from = 0f, to = Math.Clamp(endValue, 0f, 1f);
            return Start(t, target, duration,
                () => from = target.fillAmount,
                e => target.fillAmount = Lerp(from, to, e));
        }

        // Stops the target's tweens without OnComplete; with complete they jump to their end and
        // call it. Returns how many were killed.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
