// Stand-in for Spine's Spine.TrackEntry (Spine runtime not available here): one animation playing on one track.
namespace Spine
{
    public class TrackEntry
    {
        internal int trackIndex;
        internal bool loop;
        // Seconds one run of the animation takes (the stand-in's set duration).
        internal float animationEnd;
        internal float trackTime;
        // True once the animation has reached its end at least once.
        internal bool completedOnce;
        // False once the entry was replaced or cleared from its track.
        internal bool onTrack = true;
    }
}
