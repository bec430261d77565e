using UnityEngine;
using DG.Tweening;

/// <summary>
/// The merge that reaches a new highest machine: the two old machines shrink away, the new one
/// grows in their place, the features of its level unlock and the machine-upgrade panel opens.
/// Closing that panel hides the animation and sends the merge's exp to the level bar.
/// </summary>
public class MergeAnimation : MonoBehaviour
{
    [Header("REFERENCES")]
    public Ui_Manager ui_Manager;
    public Particles_Manager particles_Manager;
    public TutorialManager tutorialManager;

    [Header("ANIMATION")]
    public SpriteRenderer fromSpriteRenderer;
    public SpriteRenderer toSpriteRenderer;
    public float shrinkTime = 0.3f;
    public float growTime = 0.3f;

    [Header("UNLOCK")]
    public UnlockMachineData[] unlockMachineData;

    private Vector2 mergePosition;
    private int mergeExp;

    /// <summary>
    /// Called at load, before any Start, with the saved 1-based highest machine. Groups at or
    /// below it keep the state the scene gives them.
    /// </summary>
    public void LockEverything(int highestMachine)
    {
        for (int i = 0; i < unlockMachineData.Length; i++)
        {
            if (unlockMachineData[i].machineLevel > highestMachine)
            {
                unlockMachineData[i].Lock();
            }
        }
    }

    /// <summary>
    /// newLevel is the new machine's 0-based level. The exp is kept until CloseAnimation, so the
    /// player gets it when the panel closes.
    /// </summary>
    public void Animation1(Sprite fromSprite, Sprite toSprite, Vector2 position, int exp, int newLevel)
    {
        mergePosition = position;
        mergeExp = exp;

        fromSpriteRenderer.sprite = fromSprite;
        toSpriteRenderer.sprite = toSprite;
        fromSpriteRenderer.transform.position = position;
        toSpriteRenderer.transform.position = position;
        fromSpriteRenderer.transform.localScale = Vector3.one;
        toSpriteRenderer.transform.localScale = Vector3.zero;
        fromSpriteRenderer.gameObject.SetActive(true);
        toSpriteRenderer.gameObject.SetActive(true);

        fromSpriteRenderer.transform.DOScale(Vector3.zero, shrinkTime).SetEase(Ease.InQuad);
        toSpriteRenderer.transform.DOScale(Vector3.one, growTime).SetDelay(shrinkTime).SetEase(Ease.OutBack).OnComplete(() =>
        {
            bool hasUnlock = Unlock(newLevel + 1);
            ui_Manager.OpenMachineUpgrade();
            ui_Manager.MachineUpgradeIsOpen(newLevel + 1, hasUnlock);
        });
    }

    /// <summary>
    /// The tutorial's merge step ends here, when the player closes the upgrade panel.
    /// </summary>
    public void CloseAnimation()
    {
        fromSpriteRenderer.gameObject.SetActive(false);
        toSpriteRenderer.gameObject.SetActive(false);
        particles_Manager.PlayExpParticle(mergePosition, mergeExp);

        if (tutorialManager.isTutorial)
        {
            tutorialManager.NextStep();
        }
    }

    /// <summary>
    /// Shows every group of this 1-based machine level and tells whether there was one.
    /// </summary>
    private bool Unlock(int machineLevel)
    {
        bool hasUnlock = false;
        for (int i = 0; i < unlockMachineData.Length; i++)
        {
            if (unlockMachineData[i].machineLevel == machineLevel)
            {
                unlockMachineData[i].Unlock();
                hasUnlock = true;
            }
        }
        return hasUnlock;
    }
}
