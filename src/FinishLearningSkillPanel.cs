/*
 * Shows a dialog that steps through finished skill-learning entries one at a time, each with the
 * hero's animated sprite and the skill's new level. ShowFinishLearningSkill copies the list and
 * shows the first entry. After each entry, NextSkillData rewires the close button: it advances
 * while entries remain, and after the last one it slides the dialog away and deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FinishLearningSkillPanel : MonoBehaviour {
	public RectTransform dialog;
	public ImageAnimation heroSprite;
	public Text finishText;
	public Button closeButton;

	/// <summary>
	/// Index of the next entry to show; NextSkillData reads it and then increments it.
	/// </summary>
	private int currentIndex;
	private List<NewSavedGame.LearningSkillProcess> learningSkillProcesses;

	public void ShowFinishLearningSkill(List<NewSavedGame.LearningSkillProcess> _learningSkillProcesses) {
		gameObject.SetActive(true);
		dialog.DOAnchorPosY(0, 0.35f, true);

		currentIndex = 0;
		// A copy, so later changes to the caller's list do not shift the entries being shown. At
		// least one entry is expected, because NextSkillData reads index 0 at once.
		learningSkillProcesses = new List<NewSavedGame.LearningSkillProcess>(_learningSkillProcesses);
		Debug.Log("learningSkillProcesses: " + learningSkillProcesses.Count);
		NextSkillData();
	}

	private void UpdateCloseButton() {
		if (currentIndex < learningSkillProcesses.Count - 1) {
			NextSkillData();
			closeButton.transform.GetComponentInChildren<Text>().text = "Next";
            closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener(UpdateCloseButton);
		} else {
			closeButton.transform.GetComponentInChildren<Text>().text = "Close";
            closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener(() => {
				dialog.DOAnchorPosY(-650, 0.35f, true)
                    .OnComplete(() => { gameObject.SetActive(false); });
			});
		}
	}

	private void NextSkillData() {
		Debug.Log("CurrentIndex: " + currentIndex);
		// skillIndex selects which of the hero's skill upgrades this entry refers to.
		NewSavedGame.LearningSkillProcess learningSkillProcess = learningSkillProcesses[currentIndex];
		List<Sprite> heroSprites = GameManager.Instance.GetHeroSprite(learningSkillProcess.heroClass);
		heroSprite.sprites = heroSprites;
		heroSprite.Reset();

		HeroSkillUpgrade heroSkillUpgrade = GameDataManager.Instance.GetHeroSkillUpgrade(learningSkillProcess.heroClass).heroSkillUpgrades[learningSkillProcess.skillIndex];
		this.finishText.text = heroSkillUpgrade.skillName + "\nhas been upgraded to Lv." + heroSkillUpgrade.GetCurrentSkillLevel();

		// For example, with two entries, the first call shows entry 0 and sets the button to Next.
		// Its click shows entry 1, the index becomes 2, and the button turns to Close.
		currentIndex++;
		if (currentIndex < learningSkillProcesses.Count) {
			closeButton.transform.GetComponentInChildren<Text>().text = "Next";
            // Old listeners are removed first so the button holds a single handler and one click
            // advances exactly one entry.
            closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener(NextSkillData);
		} else {
			closeButton.transform.GetComponentInChildren<Text>().text = "Close";
            closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener(() => {
				dialog.DOAnchorPosY(-650, 0.35f, true)
                    .OnComplete(() => { gameObject.SetActive(false); });
			});
		}
	}
}
