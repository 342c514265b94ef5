/*
 * Shows a hero's class sprite animation. Once Init has set a hero, it fills the HP bar every frame
 * with that hero's current health ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroGameplayPanel: MonoBehaviour {

	public Image heroImage;
	public Image graveImage;
	public Image hpBar;

	private ImageAnimation heroSprite;
	private Hero hero;

	public void Init(Hero hero) {
		this.hero = hero;

		this.heroSprite = this.heroImage.GetComponent<ImageAnimation>();
		this.heroSprite.sprites = GameManager.Instance.GetHeroSprite(hero.heroClass);
		this.heroSprite.Reset();
	}

	void Update() {
		if (hero != null) {
			hpBar.fillAmount = hero.currentStats.health.Ratio;
		}
	}
}
