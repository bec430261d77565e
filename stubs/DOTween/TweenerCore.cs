// Stand-in for DOTween's DG.Tweening.Core.TweenerCore<T1, T2, TPlugOptions> (DOTween not available here).
namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TPlugOptions plugOptions;
        internal T2 endValue;
    }
}
