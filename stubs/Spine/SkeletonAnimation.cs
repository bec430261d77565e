// Stand-in for Spine's Spine.Unity.SkeletonAnimation (Spine runtime not available here): plays named animations for a set duration, advanced by its Update.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        // Seconds an animation runs when no duration was set for its name (the host may change it,
        // as the skeleton data would give it).
        public float defaultAnimationDuration = 1f;

        // Per-animation durations set by the host through SetAnimationDuration.
        private Dictionary<string, float> animationDurations = new Dictionary<string, float>();

        // The state lives outside the component's fields, so an Instantiate clone never shares its
        // original's state: each SkeletonAnimation gets its own on first use.
        private static readonly ConditionalWeakTable<SkeletonAnimation, AnimationState> states =
            new ConditionalWeakTable<SkeletonAnimation, AnimationState>();

        public AnimationState AnimationState
        {
            get { return states.GetValue(this, s => new AnimationState(s.DurationOf)); }
        }

        public AnimationState state
        {
            get { return AnimationState; }
        }

        public void SetAnimationDuration(string animationName, float seconds)
        {
            animationDurations = new Dictionary<string, float>(animationDurations);
            animationDurations[animationName] = seconds;
        }

        private float DurationOf(string animationName)
        {
            float seconds;
            return animationDurations.TryGetValue(animationName, out seconds) ? seconds : defaultAnimationDuration;
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
