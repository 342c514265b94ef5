/*
 * Lists one SelectHeroPanel per hero class and slides the list in and out. Init collects the child
 * panels in hierarchy order and pairs them by index with GetAllHeroClass, so there must be at
 * least as many children as classes. The tutorial hooks act only on the first panel, and Hide
 * re-enables hero touching on the castle once the panel has slid away.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeroDetailPanel : MonoBehaviour {
    public RectTransform panel;
    public GameObject heroList;
    public HeroSkillUpgradePanel heroSkillUpgradePanel;
    public ScrollRect scrollRect;
    public Button closeButton;
    /// <summary>
    /// Filled by Init; Show, UpdateHeroPanel and the tutorial methods expect it filled.
    /// </summary>
    private List<SelectHeroPanel> selectHeroPanels = new List<SelectHeroPanel>();

    public void SetEnabledSkillButtons(bool enable) {
        foreach (SelectHeroPanel selectHeroPanel in selectHeroPanels) {
            selectHeroPanel.SetEnabledSkillButtons(enable);
        }
    }

    public void SetEnabledScrollRect(bool enable) {
        scrollRect.enabled = enable;
    }

    public void SetEnabledCloseButton(bool enable) {
        closeButton.interactable = enable;
    }

    /// <summary>
    /// Both tutorial methods target the first hero panel, at index 0.
    /// </summary>
    public RectTransform GetUpgradeButtonTransform() {
        return selectHeroPanels[0].GetUnlockButtonTransform();
    }

    public void SetLevelUpTutorialCallback(UnityEngine.Events.UnityAction callback) {
        selectHeroPanels[0].SetLevelUpTutorialCallback(callback);
    }

    // Use this for initialization
    public void Init() {
        foreach (Transform heroPanel in heroList.transform) {
            selectHeroPanels.Add(heroPanel.GetComponent<SelectHeroPanel>());
        }
        List<string> classes = GameContants.GetAllHeroClass();
        // Children beyond the class count are never shown; fewer children than classes would push
        // the index out of range.
        for (int i = 0; i != classes.Count; i++) {
            selectHeroPanels[i].Show(classes[i], heroSkillUpgradePanel);
        }
    }

    public void Show() {
		SoundManager.Instance.PlayOpenWindowSound();
        // Refreshes every hero panel before sliding in, so data changed elsewhere is shown.
        for (int i = 0; i != selectHeroPanels.Count; i++) {
            selectHeroPanels[i].UpdateData();
        }
        gameObject.SetActive(true);
        panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME, true).OnComplete(() => {
            
        });
    }

    public void Hide() {
        panel.DOAnchorPosY(-1700, GameContants.Values.PANEL_MOVE_DOWN_TIME, true)
        .OnComplete(() => { 
            // Hero touching on the castle is restored only after the slide-down completes.
            GameManager.Instance.GetCastle().SetEnableTouchHero(true);
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Refreshes only the first panel whose class matches; when no panel matches, nothing happens.
    /// </summary>
    public void UpdateHeroPanel(string heroClass) {
        for (int i = 0; i != selectHeroPanels.Count; i++) {
            if (selectHeroPanels[i].GetHeroClass().Equals(heroClass)) {
                selectHeroPanels[i].UpdateData();
                break;
            }
        }
    }
}
