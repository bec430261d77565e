// Stand-in for DOTween's DG.Tweening.Plugins.Options.PathOptions (DOTween not available here).
namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        public PathMode mode;
        public bool isClosedPath;
        public bool hasLookAt;
        // Fraction of the path ahead of the target that it faces.
        public float lookAhead;
    }
}
