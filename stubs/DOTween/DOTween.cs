// Stand-in for DOTween's DG.Tweening.DOTween (DOTween not available here): holds the running tweens and advances them each frame.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent component;

        // The list grows as needed, so the capacity asks for nothing.
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        internal static void Add(Tween tween)
        {
            // The runner lives on an object of its own; a fresh scene destroyed it, and the tweens
            // of the old scene go with it.
            if (component == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                component = go.AddComponent<DOTweenComponent>();
                Object.DontDestroyOnLoad(go);
            }
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tween.active = false;
            tweens.Remove(tween);
        }

        // Called once a frame by the runner's Update.
        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active)
                    continue;
                // A tween whose target was destroyed is dropped without its callbacks.
                Object unityTarget = tween.target as Object;
                if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                {
                    Remove(tween);
                    continue;
                }
                tween.Advance(deltaTime * tween.timeScale);
            }
        }

        // Kills the tweens of a target; with complete they first jump to their end and call OnComplete.
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || !ReferenceEquals(tween.target, target))
                    continue;
                count++;
                if (complete && !tween.IsInfinite)
                    tween.Complete();
                else
                    Remove(tween);
            }
            return count;
        }
    }
}
