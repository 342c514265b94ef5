/*
 * Counts hits taken only while no hero holds a castable TemplarShield. On every fifth such hit,
 * the count resets and each living hero gets a shield passive: an existing one is re-enabled,
 * otherwise a new one is instantiated with this templar's damage-reduction and reflect values.
 * Reflect adds a max-health percentage to a percentage of a random attack roll, fixed when the
 * shield is created. The public getters that take a level expose these values.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/**
 * For every set number of attack, when the hero is attacked, 
 * reduce damage incoming from the attack. 
 * Also, reflect some of the damage recieved back to enemy
 */
public class Templar : Hero
{
	private int chargeCount;
	/// <summary>
	/// The count resets to 0 when it reaches this value, so the shield appears on the fifth counted
	/// hit.
	/// </summary>
	private int requiredChargeCreateShield = 5;
	[SerializeField]
	private TemplarShield shieldPrefab;
	[SerializeField]
	private List<float> damageReductionBonus;
	[SerializeField]
	private List<float> reflectDamageFromHpRatio;
	[SerializeField]
	private List<float> reflectDamageFromDamageRatio;

	[SerializeField]
	private GameObject chargeGameObject;
	[SerializeField]
	private TextMesh chargeCountText;

	public override void Init(int level, Stats additionalStats)
	{
		base.Init(level, additionalStats);
		heroClass = GameContants.HeroClass.Templar.Value;
		chargeGameObject.SetActive(false);

		chargeCountText.GetComponent<Renderer>().sortingLayerName = "effect";
		chargeCountText.text = chargeCount.ToString();
	}

	public override void OnDie()
	{
		base.OnDie();
	}

	public override void OnMovedToNewDungeon()
	{
		base.OnMovedToNewDungeon();
	}

	public override void OnArrivedToNewDungeon()
	{
		base.OnArrivedToNewDungeon();
	}

	public override void OnReceivedGotAttacked()
	{
		if (IsDead())
		{
			return;
		}

		// While any hero holds a shield that can still cast, hits build no charge.
		bool exist = CheckIfShieldExist();
		if (!exist)
		{
			chargeCount++;
			if (chargeCount >= requiredChargeCreateShield)
			{
				chargeCount = 0;
				CreateShield();
			}

			chargeCountText.text = chargeCount.ToString();
		}
	}

	private bool CheckIfShieldExist()
	{
		bool exist = false;
		var heroes = GameplayManager.Instance.heroes;
		foreach (var hero in heroes)
		{
			if (hero.CheckAfterGotAttackedPassiveExist(typeof(TemplarShield)))
			{
				TemplarShield shield = (TemplarShield)hero.GetPassiveAfterGotAttack(typeof(TemplarShield));
				// An attached but spent shield does not count, so charging resumes once no
				// attached shield can cast.
				if (shield.CanCast())
				{
					exist = true;
					break;
				}
			}
		}

		return exist;
	}

	private void CreateShield()
	{
		SoundManager.Instance.Play("create_shield");
		Debug.Log("CreateShield");
		var damageReductionBonus = GetDamageReductionBonus();
		var reflectDamageBonus = GetReflectDamageFromHp() + GetReflectDamageFromDamage();
		Debug.Log("reflect damage: " + reflectDamageBonus);

		var heroes = GameplayManager.Instance.heroes;
		foreach (var hero in heroes)
		{
            if (!hero.IsDead())
            {
                if (hero.CheckAfterGotAttackedPassiveExist(typeof(TemplarShield)))
                {
                    TemplarShield existingShield = (TemplarShield)hero.GetPassiveAfterGotAttack(typeof(TemplarShield));
                    // Existing shields are only re-enabled, so their reduction and reflect values
                    // stay as they were when first created.
                    existingShield.SetEnable(true);
                }
                else
                {
                    // New shields share the values computed once at the top of this call.
                    TemplarShield shield = Instantiate(shieldPrefab);

                    shield.SetDamageReductionBonus(damageReductionBonus);
                    shield.SetReflectDamageBonus(reflectDamageBonus);
                    hero.AddAfterGotAttackedPassive(shield);
                }
            }
		}
	}

	private float GetDamageReductionBonus()
	{
		return damageReductionBonus[skillLevel];
	}

	private float GetReflectDamageFromHp()
	{
		// Example: 400 max health with a ratio of 5 gives 20.
		return currentStats.health.Max * reflectDamageFromHpRatio[skillLevel] / 100;
	}

	private float GetReflectDamageFromDamage()
	{
		// The random attack roll makes the reflect value differ between shield creations.
		return currentStats.GetRandomAttack() * reflectDamageFromDamageRatio[skillLevel] / 100;
	}

	public float GetDamageReductionBonus(int _skillLevel)
    {
		return damageReductionBonus[_skillLevel];
	}

	public float GetReflectDamageFromHp(int _skillLevel)
	{
		// Only this description getter rounds up; the min and max reflect getters below return raw
		// values.
		return Mathf.Ceil(currentStats.health.Max * reflectDamageFromHpRatio[_skillLevel] / 100);
	}

	public float GetMinReflectDamageFromDamage(int _skillLevel)
    {
		return currentStats.minAttack.Max * reflectDamageFromDamageRatio[_skillLevel] / 100;
	}

	public float GetMaxReflectDamageFromDamage(int _skillLevel)
	{
		return currentStats.maxAttack.Max * reflectDamageFromDamageRatio[_skillLevel] / 100;
	}
}
