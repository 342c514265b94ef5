/*
 * Shows one hero skill's details and its learn button. Show stores the hero class and skill order,
 * fills the texts through UpdateData, and flags Update to resize the panel to the summed heights
 * of the listed children. While learning runs, a one-shot DOTween callback refreshes the button
 * after one second and schedules the next refresh, giving a per-second countdown. Close kills the
 * pending callback before sliding the panel away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeroSkillUpgradePanel : MonoBehaviour {
    private string heroClass;
    private int skillOrder;
    /// <summary>
    /// Rows whose heights are added up in GetTotalHeight to size the panel.
    /// </summary>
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
    public GameObject upgradeButtonPanel;
    public RectTransform panel;
    
    /// <summary>
    /// Set by Show; the next Update resizes the panel once and clears the flag.
    /// </summary>
    bool updateHeight;
	private Sequence updateTimeLeftSequence;

    public void Show(string heroClass, int skillOrder) {
		SoundManager.Instance.PlayOpenWindowSound();
        // The resize runs in the next Update, after UpdateData has rebuilt the layout.
        updateHeight = true;
        this.heroClass = heroClass;
        this.skillOrder = skillOrder;
        gameObject.SetActive(true);
        UpdateData();
        panel.gameObject.SetActive(true);
        panel.DOAnchorPosY(0, 0.35f, true);
    }

    void Update() {
        if (updateHeight) {
            panel.sizeDelta = new Vector2(panel.sizeDelta.x, GetTotalHeight());
            updateHeight = false;
        }
    }

    IEnumerator Show() {
        yield return new WaitForEndOfFrame();
        panel.sizeDelta = new Vector2(panel.sizeDelta.x, GetTotalHeight());
    }

    void UpdateData() {
        HeroSkillUpgradeList heroSkillDatabase = GameDataManager.Instance.GetHeroSkillUpgrade(heroClass);
        HeroSkillUpgrade heroSkillUpgrade = heroSkillDatabase.GetSkillUpgrade(skillOrder);
        skillIcon.sprite = heroSkillUpgrade.skillIcons;
        long currentLevel = heroSkillUpgrade.GetCurrentSkillLevel();
        bool canLevelUp = heroSkillUpgrade.CanLevelUp();
        skillDescriptionText.text = heroSkillUpgrade.GetSkillDescription();

        UpdateLearningTimePrcess(heroSkillUpgrade);

        skillNameText.text = heroSkillUpgrade.skillName
            + string.Format("\n({0}/{1})", heroSkillUpgrade.GetCurrentSkillLevel()+1, GameContants.GetMaxHeroSkillLevel());

        beforeValueText.text = heroSkillUpgrade.GetSkillBeforeValue();
        afterValueText.text = heroSkillUpgrade.GetSkillAfterValue();
        // At max level there is no next value, so the after text and the next-level label are
        // hidden.
        afterValueText.gameObject.SetActive(!heroSkillUpgrade.IsLevelMax());
        nextLevelText.gameObject.SetActive(!heroSkillUpgrade.IsLevelMax());
        nextLevelText.text = string.Format("Next Level (Lv.{0}):", heroSkillUpgrade.GetNextHeroLevel());
        // Rebuilds the layout now so the child sizes reflect the new text before the height is
        // summed.
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
    }

    float GetTotalHeight() {
        float height = 0;

        foreach(RectTransform child in childs) {
            height += child.sizeDelta.y;
        }

        // For example, children of 200 and 300 give 600 once the extra 100 is added.
        return height + 100;
    }

    public void Close() {
		// Stops the pending countdown so it no longer touches the button after the panel closes.
		if (updateTimeLeftSequence != null) {
			updateTimeLeftSequence.Kill();
		}
        panel.DOAnchorPosY(-1700, 0.35f, true).OnComplete(() => { gameObject.SetActive(false); });
    }

	private void UpdateLearinngTimeLeft(HeroSkillUpgrade heroSkillUpgrade) {
		// Each call replaces the stored sequence; after 1 second it reruns UpdateLevelUpButton,
		// which schedules the next tick while learning continues.
		updateTimeLeftSequence = DOTween.Sequence(); 
		updateTimeLeftSequence.AppendCallback(() => { UpdateLevelUpButton(heroSkillUpgrade); });
		updateTimeLeftSequence.SetDelay(1f);
		updateTimeLeftSequence.Play();
	}

	private void UpdateLearningTimePrcess(HeroSkillUpgrade heroSkillUpgrade) {
		// At max level the button panel is hidden and no countdown starts.
		upgradeButtonPanel.SetActive(!heroSkillUpgrade.IsLevelMax());
		if (!heroSkillUpgrade.IsLevelMax()) {
			UpdateLevelUpButton(heroSkillUpgrade);
		}
	}

	/// <summary>
	/// The button in upgradeButtonPanel learns the skill, counts the learning time down (again each
	/// second through UpdateLearinngTimeLeft) and, once learned, levels the skill up when tapped.
	/// </summary>
	private void UpdateLevelUpButton(HeroSkillUpgrade heroSkillUpgrade) {
		Button upgradeButton = upgradeButtonPanel.GetComponentInChildren<Button>();
		NewSavedGame game = GameDataManager.Instance.GetNewSavedGame();
		NewSavedGame.LearningSkillProcess learningSkillProcess = heroSkillUpgrade.GetLearningSkillProcess();
		// Clears the previous state's handler so each state leaves exactly one handler on the
		// button.
		upgradeButton.onClick.RemoveAllListeners();
		if (learningSkillProcess != null) {
			upgradeButton.interactable = false;
			SetTextInButton(upgradeButton, "Learning - " + learningSkillProcess.GetLearningTimeLeft());
			UpdateLearinngTimeLeft(heroSkillUpgrade);
		} else if (heroSkillUpgrade.GetFinishedLearningSkillProcess() != null) {
			upgradeButton.interactable = true;
			SetTextInButton(upgradeButton, "Tap to finish learning");
			upgradeButton.onClick.AddListener(() => {
				// Levels the skill up in the saved game, then redraws the panel for the new level.
				game.LevelUpHeroSkill(heroClass, skillOrder);
				UpdateData();
			});
		} else {
			bool canLevelUp = heroSkillUpgrade.CanLevelUp();
			// The learning time depends on the current skill level.
			int learningTime = GameContants.GetLearningSkillTime(heroSkillUpgrade.GetCurrentSkillLevel());
			upgradeButton.interactable = canLevelUp;
			SetTextInButton(upgradeButton, string.Format("Learn - {0}s", learningTime));
			// The text is red when the skill cannot level up and white when it can.
			SetTextColorInButton(upgradeButton, canLevelUp);
			upgradeButton.onClick.AddListener(() => {
				// Starts the timed process in the saved game, then redraws so the learning state
				// appears.
				game.StartLearnSkill(heroClass, skillOrder, learningTime);
				UpdateData();
			});
		}
	}

	private void SetTextInButton(Button button, string text) {
		button.transform.GetComponentInChildren<Text>().text = text;
	}

	private void SetTextColorInButton(Button button, bool canLevelUp) {
		button.transform.GetComponentInChildren<Text>().color = canLevelUp? Color.white : Color.red;
	}
}
