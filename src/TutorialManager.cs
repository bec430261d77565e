/*
 * Runs a six-step onboarding that highlights one UI target at a time, using a scaled hole overlay
 * and arrows. Start resumes from the saved step, hides the stages the player hasn't reached and
 * runs that step. Each later NextStep call closes the previous step's highlight, opens the next
 * one, saves progress and advances the counter. Once the counter reaches maxSteps, NextStep only
 * hides the overlay and turns the career and buy-machine buttons back on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialManager : MonoBehaviour
{
    [Header("REFERENCES")]
    public GridController gridController;
    public Ui_Manager ui_Manager;

    [Header("GAME OBJECS")]
    public GameObject unlockPresentArrow;
    public GameObject mergeArrow;

    [Header("UNLOCK")]
    public UnlockTutorialData unlockTutorialMid;
    public UnlockTutorialData unlockTutorialComplete;

    [Header("HOLE")]
    public RectTransform holeTransform;
    public RectTransform quickBuyRectTrans;
    public RectTransform presentRectTrans;
    public RectTransform mergeRectTrans;
    public RectTransform shopRectTrans;

    /// <summary>
    /// True while a tutorial step is in progress; cleared by Completed.
    /// </summary>
    [HideInInspector] public bool isTutorial;

    /// <summary>
    /// Index of the next step NextStepLogic will run, loaded from saved progress so a resumed
    /// session continues there.
    /// </summary>
    private int step;
    private int maxSteps = 6;

    void Awake()
    {
        
    }

    void Start()
    {
        step = PlayerPrefs_Settings.LoadTutorialProgress();
        // Runs before NextStep so later stages are hidden before the current step unlocks any of
        // them.
        LockEverything();
        NextStep();
    }

    void Update()
    {
    }

    public void EnableHole(bool enable)
    {
        holeTransform.parent.gameObject.SetActive(enable);
    }

    public void NextStep()
    {
        if (step < maxSteps)
        {
            // Step 5 only completes the tutorial, so it gets no hole.
            if(step != maxSteps-1)EnableHole(true);
            // Guarded so the grid switches into tutorial mode only on the first step of this
            // session, and only before the merge step, which switches it back.
            if (!isTutorial && step < 3) gridController.SetTutorialModeLayer(true);

            isTutorial = true;
            ui_Manager.main_Gui.career_Btn.enabled = false;
            // Only steps 1 to 4 turn buy-machine off; StopStep_ShopArrow turns it back on.
            if (step >= 1 && step < maxSteps-1) ui_Manager.main_Gui.buyMachine_Btn.enabled = false;
            NextStepLogic();
        }
        else
        {
            EnableHole(false);
            ui_Manager.main_Gui.career_Btn.enabled = true;
            ui_Manager.main_Gui.buyMachine_Btn.enabled = true;
        }
    }

    /// <summary>
    /// Each branch closes the previous step's highlight before opening its own; for example, step 3
    /// stops the merge arrow and starts the shop arrow. The counter advances after the branch, so
    /// the next NextStep call runs the following step.
    /// </summary>
    private void NextStepLogic()
    {
        if(step == 0)
        {
            SaveTutorialProgress(0);
            StartStep_QuickBuy();
        }
        else if(step == 1)
        {
            SaveTutorialProgress(2);
            StopStep_QuickBuy();
            StartStep_PresentArrow();
        }
        else if(step == 2)
        {
            SaveTutorialProgress(2);
            StopStep_PresentArrow();
            StartStep_MergeArrow();
        }
        else if (step == 3)
        {
            SaveTutorialProgress(3);
            StopStep_MergeArrow();
            StartStep_ShopArrow();
        }
        else if (step == 4)
        {
            SaveTutorialProgress(4);
            StopStep_ShopArrow();
        }
        else if (step == 5)
        {
            SaveTutorialProgress(5);
            Completed();
        }

        step++;
    }

    /// <summary>
    /// Writes the step and flushes PlayerPrefs to disk straight away.
    /// </summary>
    private void SaveTutorialProgress(int step)
    {
        PlayerPrefs_Settings.SaveTutorialProgress(step);
        PlayerPrefs.Save();
    }

    private void Completed()
    {
        isTutorial = false;
        // Saving maxSteps makes later sessions start past the last step, so NextStep goes straight
        // to restoring the buttons.
        SaveTutorialProgress(maxSteps);
        unlockTutorialComplete.Unlock();
        if (InAppManager.HAS_SUBSCRIPTION) ui_Manager.EnableVIP();
    }

    #region Quick Buy
    private void StartStep_QuickBuy()
    {
        HoleAnimation(quickBuyRectTrans);
        ui_Manager.tutorial_Gui.quickBuyArrow.SetActive(true);
    }

    private void StopStep_QuickBuy()
    {
        ui_Manager.tutorial_Gui.quickBuyArrow.SetActive(false);
    }
    #endregion

    #region Present
    private void StartStep_PresentArrow()
    {
        HoleAnimation(presentRectTrans);
        unlockPresentArrow.SetActive(true);
        gridController.GetPresentSetup();
        // Puts a gift on GridCell_1 for the player to open during this step.
        gridController.PutPresentOnCell("GridCell_1",0,false, PresentType.GIFT);
    }

    private void StopStep_PresentArrow()
    {
        unlockPresentArrow.SetActive(false);
    }
    #endregion

    #region Merge
    private void StartStep_MergeArrow()
    {
        HoleAnimation(mergeRectTrans);
        mergeArrow.SetActive(true);
    }

    private void StopStep_MergeArrow()
    {
        mergeArrow.SetActive(false);
        // Ends the grid's tutorial layer that NextStep switched on.
        gridController.SetTutorialModeLayer(false);
    }
    #endregion

    #region Shop
    private void StartStep_ShopArrow()
    {
        HoleAnimation(shopRectTrans);
        ui_Manager.tutorial_Gui.openShopArrow.SetActive(true);
        // Reveals the mid-tutorial objects, which LockEverything hid for saves below step 3.
        unlockTutorialMid.Unlock();
    }
    private void StopStep_ShopArrow()
    {
        EnableHole(false);
        ui_Manager.tutorial_Gui.openShopArrow.SetActive(false);
        ui_Manager.main_Gui.buyMachine_Btn.enabled = true;
        ui_Manager.main_Gui.career_Btn.enabled = true;
    }
    #endregion

    /// <summary>
    /// Copies the target's local position, so the hole lines up only when it shares a parent space
    /// with the target. It starts at scale 15 and shrinks over one second to (width + 20) / 100;
    /// for example, a 180-wide target ends at scale 2.
    /// </summary>
    private void HoleAnimation(RectTransform target)
    {
        holeTransform.localPosition = target.localPosition;

        holeTransform.localScale = Vector2.one * 15f;
        holeTransform.DOScale(Vector2.one * (target.rect.width+20f) / 100f, 1);
    }

    /// <summary>
    /// Hides stages by saved step: below 3 both groups, at 3 or 4 only the completion group, and at
    /// 5 or more nothing, so the step that unlocks each group finds it hidden.
    /// </summary>
    public void LockEverything()
    {
        if (step < 3)
        {
            unlockTutorialMid.Lock();
            unlockTutorialComplete.Lock();
        }
        else if (step < 5)
        {
            unlockTutorialComplete.Lock();
        }
    }
}

/// <summary>
/// A serialized list of objects shown or hidden together as one tutorial stage.
/// </summary>
[System.Serializable]
public class UnlockTutorialData
{
    public GameObject[] unlockGOs;

    public void Unlock()
    {
        for (int i = 0; i < unlockGOs.Length;i++)
        {
            unlockGOs[i].SetActive(true);
        }
    }

    public void Lock()
    {
        for (int i = 0; i < unlockGOs.Length; i++)
        {
            unlockGOs[i].SetActive(false);
        }
    }
}
