/*
 * Drives the quests list: each QuestValuesComponents row binds to one saved quest through a pair
 * of PlayerPrefs_Quests delegates, reads its stored level and progress, and draws either a
 * progress bar or a completed state. Quests_Gui loops over the rows to set them up, redraw them
 * and decide whether the alert image shows. Rows must run InitComponents before InitValues, and
 * InitValues does not draw, so RefreshQuestsValuesComponents is what first fills the visuals.
 * Claiming pays gems, advances the saved quest level, then redraws that row and re-checks the
 * alert.
 */
using System;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using DG.Tweening;

[Serializable]
public class Quests_Gui
{
    [Header("Panels")]
    public GameObject thisPanel;
    public GameObject questsPanel;
    public GameObject alertImg;

    [Header("Quests GOs")]
    public QuestValuesComponents[] QuestsValuesComponents;

    [Header("Canvas Group")]
    public CanvasGroup thisCanvasGroup;

    [Header("Buttons")]
    public Button background_Btn;
    public Button back_Btn;

    [Header("Values")]
    public Sprite questBG;
    public Sprite questDoneBG;
    /// <summary>
    /// Selects which pair of load and claim methods a row binds to; InitValues maps all seven
    /// values.
    /// </summary>
    [Serializable]
    public enum QuestID
    {
        Merge_Machines,
        Watch_Ads,
        Get_LvL_4_Machines,
        Get_LvL_8_Machines,
        Get_LvL_12_Machines,
        Get_LvL_17_Machines,
        Get_LvL_24_Machines
    }
    /// <summary>
    /// Reward tiers indexed by the saved quest level: tier n gives the progress target and gem
    /// reward for level n, and a level at or past the array length means the quest is finished.
    /// </summary>
    [Serializable]
    public class QuestValues
    {
        [Serializable]
        public struct RewardValues
        {
            public int maxValue;
            public int reward;
        }
        public RewardValues[] RewardsValues;
    }

    /// <summary>
    /// InitComponents runs first because InitValues attaches a listener to claim_Btn, which
    /// InitComponents assigns; each call of this method adds another claim listener to every row.
    /// </summary>
    public void InitQuestsValuesComponents()
    {
        int tempArrayLength = QuestsValuesComponents.Length;

        for (int i = 0; i < tempArrayLength; i++)
        {
            QuestsValuesComponents[i].InitComponents();
            QuestsValuesComponents[i].InitValues();
        }
    }

    /// <summary>
    /// Reloads and redraws every row from saved data, which the init pass does not do.
    /// </summary>
    public void RefreshQuestsValuesComponents()
    {
        int tempArrayLength = QuestsValuesComponents.Length;

        for (int i = 0; i < tempArrayLength; i++)
        {
            QuestsValuesComponents[i].RefreshValues();
        }
    }

    /// <summary>
    /// The alert is hidden first so it ends visible only if some row is claimable; the loop stops
    /// at the first such row, so later rows are not reloaded.
    /// </summary>
    public void CanClaimQuests()
    {
        alertImg.SetActive(false);

        int tempArrayLenght = QuestsValuesComponents.Length;

        for (int i = 0; i < tempArrayLenght; i++)
        {
            var tempCanClaim = QuestsValuesComponents[i].CanClaim();

            if (tempCanClaim)
            {
                alertImg.SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// One quest row: UI references found under tempGO, the quest's tier table, and the level,
    /// progress, target and reward loaded through the bound delegates.
    /// </summary>
    [Serializable]
    public class QuestValuesComponents
    {
        public delegate void ClaimQuestDelegate();
        public delegate string[] LoadQuestDelegate();

        private Ui_Manager ui_Manager;
        private Game_Manager game_Manager;
        private Audio_Manager audio_Manager;

        [Header("Components")]
        public GameObject tempGO;
        [HideInInspector] public GameObject gemGO;
        [HideInInspector] public Image background_Img;
        [HideInInspector] public Image infoFilled_Img;
        [HideInInspector] public Image glow_Img;
        [HideInInspector] public Text info_Txt;
        [HideInInspector] public Text quest_Txt;
        [HideInInspector] public Text reward_Txt;
        [HideInInspector] public Button claim_Btn;

        [Header("Values")]
        public string questName;
        public Quests_Gui.QuestID questID;
        public Quests_Gui.QuestValues questValues;

        /// <summary>
        /// Cached copies of the saved state; maxValue and reward describe the current tier and keep
        /// their previous values once the quest is done.
        /// </summary>
        private bool questDone;
        private int questLevel;
        private int questValue;
        private int maxValue;
        private int reward;

        private ClaimQuestDelegate ClaimQuest;
        private LoadQuestDelegate LoadQuest;

        /// <summary>
        /// Relies on a fixed child layout under tempGO: child 0 holds the fill image and info text,
        /// 1 the glow, 2 the gem icon, 3 the quest text, 4 the reward text and 5 the claim button;
        /// reordering the children breaks these lookups.
        /// </summary>
        public void InitComponents()
        {
            gemGO = tempGO.transform.GetChild(2).gameObject;
            background_Img = tempGO.transform.GetComponent<Image>();
            infoFilled_Img = tempGO.transform.GetChild(0).GetChild(0).GetComponent<Image>();
            glow_Img = tempGO.transform.GetChild(1).GetComponent<Image>();
            info_Txt = tempGO.transform.GetChild(0).GetChild(1).GetComponent<Text>();
            quest_Txt = tempGO.transform.GetChild(3).GetComponent<Text>();
            reward_Txt = tempGO.transform.GetChild(4).GetComponent<Text>();
            claim_Btn = tempGO.transform.GetChild(5).GetComponent<Button>();
        }

        public void InitValues()
        {
            // Each manager must exist in the scene under its tag when this runs, or the lookup
            // fails.
            ui_Manager = GameObject.FindWithTag("Ui_Manager").GetComponent<Ui_Manager>();
            game_Manager = GameObject.FindWithTag("Game_Manager").GetComponent<Game_Manager>();
            audio_Manager = GameObject.FindWithTag("Audio_Manager").GetComponent<Audio_Manager>();
            
            if (questID == QuestID.Merge_Machines)
            {
                ClaimQuest = PlayerPrefs_Quests.Claim_Merge_Machines;
                LoadQuest = PlayerPrefs_Quests.Load_Merge_Machines;
            }
            else if(questID == QuestID.Watch_Ads)
            {
                ClaimQuest = PlayerPrefs_Quests.Claim_Watch_Ads;
                LoadQuest = PlayerPrefs_Quests.Load_Watch_Ads;
            }
            else if(questID == QuestID.Get_LvL_4_Machines)
            {
                ClaimQuest = PlayerPrefs_Quests.Claim_Get_LvL_4_Machines;
                LoadQuest = PlayerPrefs_Quests.Load_Get_LvL_4_Machines;
            }
            else if (questID == QuestID.Get_LvL_8_Machines)
            {
                ClaimQuest = PlayerPrefs_Quests.Claim_Get_LvL_8_Machines;
                LoadQuest = PlayerPrefs_Quests.Load_Get_LvL_8_Machines;
            }
            else if (questID == QuestID.Get_LvL_12_Machines)
            {
                ClaimQuest = PlayerPrefs_Quests.Claim_Get_LvL_12_Machines;
                LoadQuest = PlayerPrefs_Quests.Load_Get_LvL_12_Machines;
            }
            else if (questID == QuestID.Get_LvL_17_Machines)
            {
                ClaimQuest = PlayerPrefs_Quests.Claim_Get_LvL_17_Machines;
                LoadQuest = PlayerPrefs_Quests.Load_Get_LvL_17_Machines;
            }
            else if (questID == QuestID.Get_LvL_24_Machines)
            {
                ClaimQuest = PlayerPrefs_Quests.Claim_Get_LvL_24_Machines;
                LoadQuest = PlayerPrefs_Quests.Load_Get_LvL_24_Machines;
            }

            // The loader returns strings: index 0 is the tier level, index 1 the progress count;
            // Convert.ToInt32 throws on non-numeric text.
            var tempValues = LoadQuest();

            questDone = false;
            questLevel = System.Convert.ToInt32(tempValues[0]);
            questValue = System.Convert.ToInt32(tempValues[1]);

            // Example: with three tiers, levels 0 to 2 load a target and reward, while level 3
            // marks the quest done.
            if (questLevel < questValues.RewardsValues.Length)
            {
                maxValue = questValues.RewardsValues[questLevel].maxValue;
                reward = questValues.RewardsValues[questLevel].reward;
            }
            else
            {
                questDone = true;
            }

            // The lambda reads reward at click time, so it pays the current tier before ClaimQuest
            // advances the saved level; RefreshValues then loads the next tier and the alert is
            // re-evaluated across all rows. The handler does not check progress itself; it relies
            // on the button being hidden unless the target is met.
            claim_Btn.onClick.AddListener(() =>
            {
                game_Manager.AddGems(reward);
                ui_Manager.OpenRewardGui(RewardGuiType.Gems, "+" + reward, null);
                ClaimQuest();

                RefreshValues();
                ui_Manager.quests_Gui.CanClaimQuests();

                audio_Manager.MenuClick();
            });
        }

        /// <summary>
        /// Same loading as InitValues, then a redraw; questDone is reset first so the row reflects
        /// whatever the saved level now is.
        /// </summary>
        public void RefreshValues()
        {
            var tempValues = LoadQuest();

            questDone = false;
            questLevel = Convert.ToInt32(tempValues[0]);
            questValue = Convert.ToInt32(tempValues[1]);

            if(questLevel < questValues.RewardsValues.Length)
            {
                maxValue = questValues.RewardsValues[questLevel].maxValue;
                reward = questValues.RewardsValues[questLevel].reward;
            }
            else
            {
                questDone = true;
            }

            SetComponents(questDone);
        }

        /// <summary>
        /// Reloads level and progress but compares against the maxValue cached by the last
        /// InitValues or RefreshValues, and leaves questDone and the visuals untouched.
        /// </summary>
        public bool CanClaim()
        {
            var tempValues = LoadQuest();

            questLevel = Convert.ToInt32(tempValues[0]);
            questValue = Convert.ToInt32(tempValues[1]);

            if (questValue >= maxValue && questLevel < questValues.RewardsValues.Length)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Done rows hide the gem, glow and claim button and show a full bar. Otherwise progress is
        /// clamped for display: with maxValue 10, progress 13 shows 10/10, a full bar and the claim
        /// button, while progress 3 shows 3/10 and a 0.3 fill.
        /// </summary>
        private void SetComponents(bool questDone)
        {
            if (questDone)
            {
                gemGO.SetActive(false);
                glow_Img.gameObject.SetActive(false);
                claim_Btn.gameObject.SetActive(false);
                
                background_Img.sprite = ui_Manager.quests_Gui.questDoneBG;
                infoFilled_Img.fillAmount = 1;

                info_Txt.text = "Done";
                quest_Txt.text = "Completed - " + questName;
                reward_Txt.text = string.Empty;

                // The two count-based quests replace the generic label built from questName.
                if (questID == QuestID.Merge_Machines)
                {
                    quest_Txt.text = "Completed - Merge Machines";
                }
                else if(questID == QuestID.Watch_Ads)
                {
                    quest_Txt.text = "Completed - Watch Ads";
                }

            }
            else
            {
                // The clamp writes to the field, so questValue stays at the target until the next
                // load.
                if (questValue >= maxValue)
                {
                    questValue = maxValue;

                    glow_Img.gameObject.SetActive(true);
                    claim_Btn.gameObject.SetActive(true);
                }
                else
                {
                    glow_Img.gameObject.SetActive(false);
                    claim_Btn.gameObject.SetActive(false);
                }
                
                gemGO.SetActive(true);

                background_Img.sprite = ui_Manager.quests_Gui.questBG;
                infoFilled_Img.fillAmount = (float)questValue / maxValue;

                info_Txt.text = questValue + "/" + maxValue;
                quest_Txt.text = "Get " + maxValue + " " + questName;
                reward_Txt.text = "x" + reward;

                if(questID == QuestID.Merge_Machines)
                {
                    quest_Txt.text = "Merge " + maxValue + " Machines";
                }
                else if (questID == QuestID.Watch_Ads)
                {
                    quest_Txt.text = "Watch " + maxValue + " Ads";
                }
            }
        }
    }
}
