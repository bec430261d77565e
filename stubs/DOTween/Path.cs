// Stand-in for DOTween's DG.Tweening.Plugins.Core.PathCore.Path (DOTween not available here): the points a path tween walks along straight segments.
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        internal readonly PathType type;
        internal readonly Vector3[] wps;
        // The walked points: the start position, the waypoints, and the start again when closed.
        private Vector3[] points;
        private float[] lengths;
        private float length;

        internal Path(PathType type, Vector3[] waypoints)
        {
            this.type = type;
            wps = (Vector3[])waypoints.Clone();
        }

        internal void Build(Vector3 start, bool closed)
        {
            int count = wps.Length + 1 + (closed ? 1 : 0);
            points = new Vector3[count];
            points[0] = start;
            for (int i = 0; i < wps.Length; i++)
                points[i + 1] = wps[i];
            if (closed)
                points[count - 1] = start;
            lengths = new float[count];
            length = 0f;
            for (int i = 1; i < count; i++)
            {
                length += Vector3.Distance(points[i - 1], points[i]);
                lengths[i] = length;
            }
        }

        // The point at a fraction (0..1) of the path's length.
        internal Vector3 GetPoint(float fraction)
        {
            if (fraction <= 0f || length <= 0f)
                return points[0];
            if (fraction >= 1f)
                return points[points.Length - 1];
            float distance = fraction * length;
            int i = 1;
            while (i < points.Length - 1 && lengths[i] < distance)
                i++;
            float segment = lengths[i] - lengths[i - 1];
            float t = segment > 0f ? (distance - lengths[i - 1]) / segment : 1f;
            return points[i - 1] + (points[i] - points[i - 1]) * t;
        }
    }
}
