/*
 * Fills one party slot's display for a hero class: the animated sprite, the class with its saved
 * level, and the hero's maximum health and attack range, worked out by initializing the hero
 * prefab at that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartySlot : MonoBehaviour {

    public GameObject emptyPanel;
    public GameObject heroPanel;

    public ImageAnimation heroSprite;
    public Text heroClassText;
    public Text healthText;
    public Text damageText;

    public void UpdateSlot(string heroClass)
    {
        NewSavedGame savedGameData = GameDataManager.Instance.GetNewSavedGame();
		
        heroSprite.sprites = GameManager.Instance.GetHeroSprite(heroClass);
        heroSprite.Reset();

		int level = savedGameData.GetHeroLevel(heroClass);
		Hero hero = GameDataManager.Instance.GetHeroPrefab(heroClass);
        // Passing a new, empty Stats means the shown values carry no equipment bonus.
        hero.Init(level, new Stats());
        Stats stats = hero.currentStats;

        heroClassText.text = heroClass.ToString() + "\nLv. " + level;
        healthText.text = "Health\n" + stats.health.Max.ToString();
        damageText.text = "Damage\n" + stats.minAttack.Max + " ~ " + stats.maxAttack.Max;
    }
}
