// Stand-in for DOTween's DG.Tweening enums Ease, LoopType, PathType, PathMode (DOTween not available here), with the values the scripts name.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InCubic,
        OutQuart,
        InOutSine,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    // Paths are walked along straight segments whatever the type.
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D,
        TopDown2D
    }
}
