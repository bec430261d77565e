// Stand-in for Unity's renderers, ParticleSystem and Sprite (engine not available here): state only, nothing is drawn.
namespace UnityEngine
{
    // A named blank placeholder: new Sprite("name").
    public class Sprite : Object
    {
        /// <summary>
        /// Unity's Sprite has no public constructor, since sprites come from Sprite.Create or
        /// assets; here a name alone makes one.
        /// </summary>
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public bool emitting = true;
        public int clearCount;
        /// <summary>
        /// Only counts calls, whereas Unity's Clear removes the trail's points.
        /// </summary>
        public void Clear() { clearCount++; }
    }

    // isPlaying from Play until main.duration has passed (or Stop); always while playing if main.loop.
    // Defaults as a new Unity particle system: duration 5, loop and playOnAwake on.
    public class ParticleSystem : Component
    {
        internal float duration = 5f;
        internal bool loop = true;
        internal bool playOnAwake = true;
        internal bool emissionEnabled = true;
        internal MinMaxCurve rate = 10f;
        internal Burst[] bursts = new Burst[0];
        internal bool playing;
        internal double startTime;
        public int clearCount;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool isPlaying { get { return playing && (loop || Time.scaledTime - startTime < duration - 1e-6); } }
        public bool isStopped { get { return !isPlaying; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var ps in Targets(withChildren)) { ps.playing = true; ps.startTime = Time.scaledTime; }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var ps in Targets(withChildren)) ps.playing = false; }
        public void Clear() { Clear(true); }
        /// <summary>
        /// Only counts calls on each target system, whereas Unity's Clear removes the existing
        /// particles.
        /// </summary>
        public void Clear(bool withChildren) { foreach (var ps in Targets(withChildren)) ps.clearCount++; }

        ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        internal override void EngineActiveChanged(bool active)
        {
            if (active && playOnAwake) { playing = true; startTime = Time.scaledTime; }
            if (!active) playing = false;
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.rate; } set { ps.rate = value; } }
            public int burstCount { get { return ps.bursts.Length; } }
            public void SetBursts(Burst[] bursts) { ps.bursts = (Burst[])bursts.Clone(); }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct Burst
        {
            public float time;
            public MinMaxCurve count;
            public Burst(float time, short count) { this.time = time; this.count = count; }
        }
    }
}
