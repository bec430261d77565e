// Stand-in for Spine's Spine.Unity.WaitForSpineAnimationComplete (Spine runtime not available here): a yield that waits until the track entry's animation completes.
namespace Spine.Unity
{
    public class WaitForSpineAnimationComplete : UnityEngine.CustomYieldInstruction
    {
        private readonly TrackEntry trackEntry;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            this.trackEntry = trackEntry;
        }

        // Waits until the entry's animation has reached its end once (a null entry does not wait).
        public override bool keepWaiting
        {
            get { return trackEntry != null && !trackEntry.completedOnce; }
        }
    }
}
