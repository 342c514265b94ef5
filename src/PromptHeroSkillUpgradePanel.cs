/*
 * Shows the first skill of a hero class for upgrading: its icon, its name with the level out of
 * the maximum, its description, the current and next-level values, and a learn button that follows
 * the saved learning process. Learning takes time. The button starts learning, then shows the time
 * left and refreshes itself once a second through a DOTween sequence until the process finishes.
 * It then offers to finish learning, which levels the skill up. The panel height is set from its
 * children on the frame after Show, and Close stops the pending refresh before sliding the panel
 * away.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PromptHeroSkillUpgradePanel : MonoBehaviour {

    string heroClass;
    /// <summary>
    /// Not assigned within this class, so it keeps its default 0, the same index UpdateData reads.
    /// </summary>
    int skillOrder;
    Hero hero;
    Stats equipmentStats;

    public List<RectTransform> childs;
    public Image skillIcon;
    public Text skillNameText;
    public Text skillDescriptionText;
    public Text requireLevel10Text;
    public GameObject statsPanel;
    public Text currentLevelText;
    public Text beforeValueText;
    public Text nextLevelText;
    public Text afterValueText;
    public Text maxValueText;
    public Image arrow;
    public Button upgradeGoldButton;
    public Button upgradeIAPButton;

    public RectTransform panel;

    /// <summary>
    /// Show sets this so the next Update resizes the panel once, after the layout rebuilt in
    /// UpdateData has sized the children.
    /// </summary>
    bool updateHeight = false;
    /// <summary>
    /// Holds the latest once-a-second refresh so Close can kill it; each refresh replaces it with a
    /// new sequence.
    /// </summary>
    Sequence updateTimeLeftSequence;

    public void Show(string heroClass, Stats equipmentStats)
    {
        SoundManager.Instance.PlayOpenWindowSound();

        this.heroClass = heroClass;
        this.equipmentStats = equipmentStats;
        updateHeight = true;
        gameObject.SetActive(true);
        UpdateData();
        panel.gameObject.SetActive(true);
        panel.DOAnchorPosY(0, 0.35f);
    }

    void Update()
    {
        if (updateHeight == true)
        {
            panel.sizeDelta = new Vector2(panel.sizeDelta.x, GetTotalHeight());
            updateHeight = false;
        }
    }

    IEnumerator Show()
    {
        yield return new WaitForEndOfFrame();
        panel.sizeDelta = new Vector2(panel.sizeDelta.x, GetTotalHeight());
    }

    void UpdateData()
    {
        HeroSkillUpgradeList skillList = GameDataManager.Instance.GetHeroSkillUpgrade(heroClass);
        HeroSkillUpgrade heroSkillUpgrade = skillList.GetSkillUpgrade(0);
        heroSkillUpgrade.SetEquipmentStats(equipmentStats);
        skillIcon.sprite = heroSkillUpgrade.skillIcons;
        long currentSkillLevel = heroSkillUpgrade.GetCurrentSkillLevel();
        bool canLevelUp = heroSkillUpgrade.CanLevelUp();
        skillDescriptionText.text = heroSkillUpgrade.GetSkillDescription();
        UpdateLearningTimePrcess(heroSkillUpgrade);
        // The label shows the stored level plus one, so a stored level of 2 reads "(3/max)".
        skillNameText.text = heroSkillUpgrade.skillName + string.Format("\n({0}/{1})", heroSkillUpgrade.GetCurrentSkillLevel() + 1, GameContants.GetMaxHeroSkillLevel());

        beforeValueText.text = heroSkillUpgrade.GetSkillBeforeValue();
        afterValueText.text = heroSkillUpgrade.GetSkillAfterValue();
        afterValueText.gameObject.SetActive(heroSkillUpgrade.IsLevelMax() == false);
        nextLevelText.gameObject.SetActive(heroSkillUpgrade.IsLevelMax() == false);
        nextLevelText.text = string.Format("Next Level (Lv.{0}):", heroSkillUpgrade.GetNextHeroLevel());

        // Forces layout now so the child sizes are current when Update reads them for the panel
        // height.
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel);

    }

    /// <summary>
    /// Sums the heights of the listed children and adds 100; children of 200, 150 and 300 give 750.
    /// </summary>
    float GetTotalHeight()
    {
        float totalHeight = 0;
        foreach (var child in childs)
        {
            totalHeight += child.sizeDelta.y;
        }

        return totalHeight + 100f;
    }

    public void Close()
    {
        // Killing the pending sequence stops its callback from refreshing a panel that is closing.
        if(updateTimeLeftSequence != null)
        {
            updateTimeLeftSequence.Kill();
        }

        panel.DOAnchorPosY(-1700, 0.35f).OnComplete(
            () => 
            {
                gameObject.SetActive(false);
            }            
            );
    }

    void UpdateLearinngTimeLeft(HeroSkillUpgrade heroSkillUpgrade)
    {
        updateTimeLeftSequence = DOTween.Sequence();
        updateTimeLeftSequence.AppendCallback(() =>
        {
            UpdateLevelUpButton(heroSkillUpgrade);
        });
        updateTimeLeftSequence.SetDelay(1f);
        updateTimeLeftSequence.Play();
    }

    /// <summary>
    /// There are four button states. At max level the button is hidden. While a process is running,
    /// it is disabled, shows the time left and schedules this method again after one second. When
    /// only a finished process exists, it becomes a green "Tap to finish learning" button.
    /// Otherwise it is the learn button, which is also used when the current process is already
    /// marked finished.
    /// </summary>
    void UpdateLearningTimePrcess(HeroSkillUpgrade heroSkillUpgrade)
    {
        upgradeGoldButton.gameObject.SetActive(heroSkillUpgrade.IsLevelMax() == false);
        if (heroSkillUpgrade.IsLevelMax() == false)
        {
            NewSavedGame.LearningSkillProcess learningSkillProcess = heroSkillUpgrade.GetLearningSkillProcess();
            if (learningSkillProcess != null)
            {
                //is learning
                if (learningSkillProcess.finished == false)
                {
                    upgradeGoldButton.interactable = false;
                    upgradeGoldButton.transform.GetComponentInChildren<Text>().text = "Learning - " + learningSkillProcess.GetLearningTimeLeft();
                    // Each call creates a new sequence for the next tick, so the chain goes on
                    // until the process reports finished or Close kills the latest sequence.
                    updateTimeLeftSequence = DOTween.Sequence();
                    updateTimeLeftSequence.AppendCallback(() =>
                     {
                         UpdateLearningTimePrcess(heroSkillUpgrade);
                     });
                    updateTimeLeftSequence.SetDelay(1f);
                    updateTimeLeftSequence.Play();
                }
                else
                {
                    UpdateLevelUpButton(heroSkillUpgrade);
                }
            }
            else
            {
                NewSavedGame.LearningSkillProcess process = heroSkillUpgrade.GetFinishedLearningSkillProcess();
                if (process != null)
                {
                    upgradeGoldButton.transform.GetComponentInChildren<Text>().text = "Tap to finish learning";
                    upgradeGoldButton.transform.GetComponentInChildren<Text>().color = Color.green;
                    upgradeGoldButton.interactable = true;
                    // Listeners are cleared before adding, because this method and
                    // UpdateLevelUpButton run on every refresh and would otherwise stack handlers.
                    upgradeGoldButton.onClick.RemoveAllListeners();
                    upgradeGoldButton.onClick.AddListener(() =>
                    {
                        Debug.Log("finish learning");
                        GameDataManager.Instance.GetNewSavedGame().LevelUpHeroSkill(heroClass, skillOrder);
                        UpdateData();
                    });
                }
                else
                {
                    UpdateLevelUpButton(heroSkillUpgrade);
                }
            }
        }
    }

    void UpdateLevelUpButton(HeroSkillUpgrade heroSkillUpgrade)
    {
        bool canLevelUp = heroSkillUpgrade.CanLevelUp();
        // The learning time depends on the current skill level and is captured in the click
        // handler, so the started process uses the same value the label shows.
        int learningTime = GameContants.GetLearningSkillTime(heroSkillUpgrade.GetCurrentSkillLevel());
        SetTextInButton(upgradeGoldButton, string.Format("Learn - {0}s", learningTime));
        SetTextColorInButton(upgradeGoldButton, canLevelUp);
        upgradeGoldButton.interactable = canLevelUp;
        upgradeGoldButton.onClick.RemoveAllListeners();
        upgradeGoldButton.onClick.AddListener(() =>
        {
            GameDataManager.Instance.GetNewSavedGame().StartLearnSkill(heroClass, skillOrder, learningTime);
            // Refreshing after the start enters the running-process branch of
            // UpdateLearningTimePrcess, which begins the once-a-second countdown.
            UpdateData();
        });
    }

    void SetTextInButton(Button button, string text)
    {
        button.transform.GetComponentInChildren<Text>().text = text;
    }

    void SetTextColorInButton(Button button, bool canLevelUp)
    {
        button.transform.GetComponentInChildren<Text>().color = (canLevelUp ? Color.white : Color.red);
    }
}
