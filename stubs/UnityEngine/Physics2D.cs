// Stand-in for Unity's 2D physics: Collider2D, BoxCollider2D, Physics2D, RaycastHit2D, LayerMask (engine not available here).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }

        // Layer names come from the table the host sets with Engine.SetLayers.
        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(Engine.layers, layerName);
            if (i >= 0) return i;
            return layerName == "Default" ? 0 : -1;
        }
        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < Engine.layers.Length && Engine.layers[layer] != null ? Engine.layers[layer] : "";
        }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        // The world-space box: the object's position plus the offset, scaled by the object's scale.
        internal abstract Rect WorldBounds();
        public bool OverlapPoint(Vector2 point) { return WorldBounds().Contains(point); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box never turns: rotation is not read here, whereas Unity rotates a BoxCollider2D
        /// with its transform. Size uses the absolute scale but the offset keeps its sign, e.g.
        /// scale (-2,1), offset (1,0), size (1,1) at the origin gives a box 2 wide centred at x =
        /// -2.
        /// </summary>
        internal override Rect WorldBounds()
        {
            var s = transform.lossyScale;
            float sx = Math.Abs(s.x), sy = Math.Abs(s.y);
            var p = transform.position;
            float w = size.x * sx, h = size.y * sy;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            return new Rect(cx - w / 2f, cy - h / 2f, w, h);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }

        // A zero direction is a point query: the first collider (in creation order) containing the origin.
        // Otherwise the nearest box the ray enters within the distance.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            bool point = direction.sqrMagnitude < 1e-12f;
            var dir = direction.normalized;
            foreach (var c in Engine.LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var r = c.WorldBounds();
                if (point)
                {
                    if (!r.Contains(origin)) continue;
                    hit.collider = c; hit.point = origin; hit.distance = 0;
                    return hit;
                }
                float t = Enter(r, origin, dir);
                if (t < 0 || t > distance || t >= best) continue;
                best = t;
                hit.collider = c;
                hit.distance = t;
                // The normal is never set, so it stays zero, unlike Unity, which gives the normal
                // of the surface that was hit.
                hit.point = origin + dir * t;
            }
            return hit;
        }

        static float Enter(Rect r, Vector2 o, Vector2 d)
        {
            if (r.Contains(o)) return 0;
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            if (!Slab(o.x, d.x, r.xMin, r.xMax, ref tmin, ref tmax)) return -1;
            if (!Slab(o.y, d.y, r.yMin, r.yMax, ref tmin, ref tmax)) return -1;
            if (tmax < Math.Max(tmin, 0)) return -1;
            return (float)Math.Max(tmin, 0);
        }

        static bool Slab(float o, float d, float min, float max, ref double tmin, ref double tmax)
        {
            if (Math.Abs(d) < 1e-12f) return o >= min && o <= max;
            double t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
            tmin = Math.Max(tmin, t1);
            tmax = Math.Min(tmax, t2);
            return tmin <= tmax;
        }
    }
}
