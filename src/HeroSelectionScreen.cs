/*
 * Sets up the top panel with a back action that returns to the main menu, hides its dungeon and
 * raid buttons, and places one instance of each selection panel prefab in the scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HeroSelectionScreen : GameScreen {

	public RectTransform scrollviewParent;

	public List<HeroSelectionPanel> heroSelectionPanelsPrefabs;
    List<HeroSelectionPanel> heroSelectionPanels = new List<HeroSelectionPanel>();
	
	void Start() {
		base.Start();

        var clickEvent = new Button.ButtonClickedEvent() ;
        clickEvent.AddListener(delegate {
            GameManager.Instance.StartMainMenuScreen();
        });

        this.mainMenuTopPanel.Enable(clickEvent);

        this.mainMenuTopPanel.dungeonButton.gameObject.SetActive(false);
        this.mainMenuTopPanel.raidButton.gameObject.SetActive(false);
        
		foreach(HeroSelectionPanel prefab in this.heroSelectionPanelsPrefabs) {
			HeroSelectionPanel panel = Instantiate<HeroSelectionPanel>(prefab);

			panel.GetComponent<RectTransform>().SetParent(this.scrollviewParent);
            // SetParent keeps the world scale by default, which changes the local scale under a
            // scaled parent; this line sets the local scale back to one.
            panel.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            this.heroSelectionPanels.Add(panel);
		}
	}

	void Update() {

	}
}
