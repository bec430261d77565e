// Stand-in for DOTween's DG.Tweening.Core.DOTweenComponent (DOTween not available here): the object whose Update advances every tween.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
