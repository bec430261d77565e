/*
 * Shows a Spine-animated extra gift on a timer. Start arms a first delay, and when that delay
 * ends, EnableSprite either plays the gift animation or reschedules if CanGiveGift fails. The end
 * of the gift animation starts the explosion animation. The end of the explosion hides both
 * objects, rolls a new interval and rearms the timer, so one stored coroutine drives a repeating
 * cycle. giftType records the kind picked for the current showing, and giftsGiven, raised only
 * through GiftGiven, caps how many showings pass the check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class ExtraGiftManager : MonoBehaviour
{
    [Header("REFERENCES")]
    public Ui_Manager uimanager;
    public Game_Manager game_Manager;
    public GameObject extraGiftGameObject;
    public SkeletonAnimation skeletonAnimation;

    public GameObject extraGiftExplosionGameObject;
    public SkeletonAnimation skeletonExplosionAnimation;

    [Header("TIMES")]
    public float minFirstTimeOpen = 30;
    public float maxFirstTimeOpen = 30;

    public float minTimeBetweenGifts = 90;
    public float maxTimeBetweenGifts = 90;
    /// <summary>
    /// Interval used by the next CallNextDelay; NextRandomTime rerolls it before each rearm.
    /// </summary>
    private float timeBetweenGifts = 90;

    /// <summary>
    /// The one pending timer, kept so CallNextDelay can stop it before starting another, which
    /// keeps two timers from running at once.
    /// </summary>
    IEnumerator delayCheck;

    [Header("OTHER VALUES")]
    public int giftsAmount = 1;
    private int giftsGiven = 0;

    [HideInInspector] public ExtraGift giftType;
    private void Awake()
    {

    }
    private void Start()
    {
        // Debug mode cuts all four bounds to a tenth, so the default 30 and 90 seconds become 3
        // and 9.
        if (MachineAdManager.DEBUG_VALUES)
        {
            minFirstTimeOpen *= 0.1f;
            maxFirstTimeOpen *= 0.1f;

            minTimeBetweenGifts *= 0.1f;
            maxTimeBetweenGifts *= 0.1f;
        }
        NextRandomTime();
        delayCheck = DelayCheck(UnityEngine.Random.Range(minFirstTimeOpen, maxFirstTimeOpen));
        StartCoroutine(delayCheck);

        // Chains the cycle: the non-looping gift animation's completion starts the explosion, and
        // the explosion's completion calls DisableSprite to hide everything and rearm.
        skeletonAnimation.state.Complete += a => PlayExplosion();
        skeletonExplosionAnimation.state.Complete += a => DisableSprite();

        extraGiftGameObject.SetActive(false);
        extraGiftExplosionGameObject.SetActive(false);
    }

    public void NextRandomTime()
    {
        timeBetweenGifts = UnityEngine.Random.Range(minTimeBetweenGifts, maxTimeBetweenGifts);
    }

    public void CallNextDelay()
    {
        if (delayCheck != null)
        {
            StopCoroutine(delayCheck);
        }
        delayCheck = DelayCheck(timeBetweenGifts);
        StartCoroutine(delayCheck);
    }

    bool CanGiveGift()
    {
        // All three must hold: highestMachine has reached highestMachineIndex, fewer than
        // giftsAmount gifts were given, and the main GUI is open; with giftsAmount 1, every check
        // after one GiftGiven call fails and the timer just keeps rearming.
        return game_Manager.highestMachine >= game_Manager.highestMachineIndex && giftsGiven < giftsAmount && uimanager.whichGuiIsOpen == WhichGuiIsOpen.Main_Gui;
    }

    private IEnumerator DelayCheck(float time)
    {
        yield return new WaitForSeconds(time);

        EnableSprite();
    }

    private void Update()
    {
        // The down arrow runs the same check as the timer but leaves delayCheck running, so a
        // timed showing can still follow.
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            EnableSprite();
        }
    }

    private void EnableSprite()
    {
        if (CanGiveGift())
        {
            // Range(0, 2) on ints excludes 2, so each gift has a 50% chance.
            giftType = UnityEngine.Random.Range(0, 2) == 0 ? ExtraGift.EarningsBoost : ExtraGift.PremiumBox;
            skeletonAnimation.AnimationState.ClearTracks();
            skeletonAnimation.AnimationState.SetAnimation(0, "animation", false);

            extraGiftGameObject.SetActive(true);
        }
        else
        {
            // A failed check retries after a fresh interval instead of ending the cycle.
            NextRandomTime();
            CallNextDelay();
        }
    }

    private void PlayExplosion()
    {
        skeletonExplosionAnimation.AnimationState.ClearTracks();
        skeletonExplosionAnimation.AnimationState.SetAnimation(0, "animation", false);

        extraGiftExplosionGameObject.SetActive(true);
    }

    public void DisableSprite()
    {
        extraGiftGameObject.SetActive(false);
        extraGiftExplosionGameObject.SetActive(false);

        NextRandomTime();
        CallNextDelay();
    }

    public void GiftGiven()
    {
        // Only counts; the limit against giftsAmount is applied in CanGiveGift.
        giftsGiven++;
    }
}
