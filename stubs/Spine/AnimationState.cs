// Stand-in for Spine's Spine.AnimationState (Spine runtime not available here): tracks of timed animations that raise Complete.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        // Raised for every track entry that reaches the end of its animation.
        public event TrackEntryDelegate Complete;

        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        private readonly System.Func<string, float> durationOf;

        internal AnimationState(System.Func<string, float> durationOf)
        {
            this.durationOf = durationOf;
        }

        /// <summary>
        /// An unknown name is not rejected here, unlike Spine, which throws; it just runs for
        /// whatever duration durationOf gives.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry old;
            if (tracks.TryGetValue(trackIndex, out old))
                old.onTrack = false;
            TrackEntry entry = new TrackEntry
            {
                trackIndex = trackIndex,
                loop = loop,
                animationEnd = durationOf(animationName)
            };
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTracks()
        {
            foreach (TrackEntry entry in tracks.Values)
                entry.onTrack = false;
            tracks.Clear();
        }

        // Advances every track; a one-shot animation leaves its track after raising Complete.
        internal void Update(float delta)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(tracks.Values))
            {
                if (!entry.onTrack)
                    continue;
                float before = entry.trackTime;
                entry.trackTime += delta;
                float end = entry.animationEnd;
                bool reachedEnd;
                if (end <= 0f)
                    reachedEnd = true;
                else if (entry.loop)
                    reachedEnd = (int)((entry.trackTime + 1e-5f) / end) > (int)((before + 1e-5f) / end);
                else
                    reachedEnd = before + 1e-5f < end && entry.trackTime + 1e-5f >= end;
                if (!reachedEnd)
                    continue;
                if (!entry.loop)
                {
                    // Unlike Spine, where a finished one-shot entry stays on its track, holding
                    // its last pose until it is replaced or cleared.
                    entry.onTrack = false;
                    tracks.Remove(entry.trackIndex);
                }
                entry.completedOnce = true;
                if (Complete != null)
                    Complete(entry);
            }
        }
    }
}
