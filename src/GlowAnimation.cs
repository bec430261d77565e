/*
 * Each time the object is enabled, plays the skeleton's one-shot "animation" and destroys the
 * object when that track completes; any earlier wait is stopped first, so re-enabling never leaves
 * two waits running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class GlowAnimation : MonoBehaviour
{
    public SkeletonAnimation playerAnim;

    private IEnumerator disableAnimationCR;

    private void OnEnable()
    {
        // With no AnimationState, nothing plays and the object is not destroyed.
        if (playerAnim.AnimationState != null)
        {
            if (disableAnimationCR != null)
            {
                StopCoroutine(disableAnimationCR);
            }
            
            disableAnimationCR = DisableAnimation(playerAnim.AnimationState.SetAnimation(0, "animation", false));
            StartCoroutine(disableAnimationCR);
        }
    }

    private IEnumerator DisableAnimation(Spine.TrackEntry track)
    {
        yield return new WaitForSpineAnimationComplete(track);
        Destroy(this.gameObject);
    }
}
