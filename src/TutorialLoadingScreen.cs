/*
 * Loading screen that shows one tip, made of an icon and text, taken from a list of templates.
 * Players whose highest floor is below 10 always see the first template, and others get a random
 * one. Next then cycles through the rest from that point, wrapping at the end. The list must not
 * be empty, since index 0 is read in every case.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialLoadingScreen : GameScreen {
    [SerializeField] private List<TutorialTemplate> templates;

    [SerializeField] private Image icon;
    [SerializeField] private Text  tutorialText;
    private int index;

    protected override void Start() {
        base.Start();
        RandomLoadingScreen();
    }

    private void RandomLoadingScreen() {
        var savedGame  = GameDataManager.Instance.GetNewSavedGame();
        var maxReachFloor = savedGame.GetMaxReachFloor();
        var randomIndex = 0;
        if (maxReachFloor >= 10) {
            // Random here is UnityEngine.Random, whose integer Range excludes the upper bound, so
            // every template index can be picked.
            randomIndex = Random.Range(0, templates.Count);
        }
        var template = templates[randomIndex];
        icon.sprite   = template.GetIcon();
        tutorialText.text = template.GetTutorialText();
        // Next goes on from the tip shown here
        index = (randomIndex + 1) % templates.Count;
    }

    public void LoadGameplay() {
        GameManager.Instance.StartGameplayScreen();
    }

    /// <summary>
    /// Shows the template at index and then advances. With 3 templates, index 2 shows the last one
    /// and wraps to 0.
    /// </summary>
    public void Next() {
        var template = templates[index];
        icon.sprite   = template.GetIcon();
        tutorialText.text = template.GetTutorialText();
        index++;
        if (index >= templates.Count) {
            index = 0;
        }
    }
}
