/*
 * A Hero that gains one soul per enemy death, up to a cap for its skill level. Each soul raises
 * its min and max attack by a percentage. If it is the designated first necromancer, each soul
 * also lowers the damage reduction of every monster in GameplayManager's list. On arriving in a
 * new dungeon, the first necromancer reapplies that debuff once, scaled by its soul count. Dying
 * asks GameplayManager to choose a new first necromancer.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Necromancer : Hero
{
    /// <summary>
    /// These lists are indexed by skillLevel, so each needs an entry for every skill level the hero
    /// can reach.
    /// </summary>
    [SerializeField]
    private List<float> amplifyDamageBonuses;
    [SerializeField]
    private List<float> damageBonuses;
	[SerializeField]
	private List<int> maxSoulCount;
	[SerializeField]
	private GameObject chargeGameObject;
	[SerializeField]
	private TextMesh chargeCountText;

    /// <summary>
    /// Souls gathered since Init. The count drives the charge label and scales the debuff reapplied
    /// on each dungeon arrival.
    /// </summary>
    private int soulCount;
    /// <summary>
    /// Set only through SetIsFirstNecromancer. It gates both amplify methods, so a necromancer
    /// without it never debuffs monsters.
    /// </summary>
    private bool isFirstNecromancer;





	public override void Init(int level, Stats additionalStats)
	{
		base.Init(level, additionalStats);
		heroClass = GameContants.HeroClass.Necromancer.Value;
		soulCount = 0;
        isFirstNecromancer = false;
        chargeGameObject.SetActive(false);

		chargeCountText.GetComponent<Renderer>().sortingLayerName = "effect";
    }

    public override void OnMovedToNewDungeon()
    {
        base.OnMovedToNewDungeon();
    }

    public override void OnArrivedToNewDungeon()
    {
        base.OnArrivedToNewDungeon();
        if (isFirstNecromancer) {
            ApplyAmplifyDamageAtNewLevel();
        } 
    }

    public override void OnDie()
    {
        base.OnDie();
        GameplayManager.Instance.UpdateFirstNecromancer();
    }

    public override void OnEnemyDied(Unit deadEnemy)
	{
        // A dead necromancer returns before the base handling and collects no soul.
        if (IsDead()) {
            return;
        }

		base.OnEnemyDied(deadEnemy);

		// Example: with a cap of 5, the fifth kill still adds a soul and every later kill changes
		// nothing.
		if (!reachMaxSoul())
		{
			soulCount++;
			chargeCountText.text = soulCount.ToString();

			Debug.Log(string.Format("before min:{0}, max:{1}", currentStats.minAttack.Max, currentStats.maxAttack.Max));
            // Both attack bounds get the same bonus once per soul, so the damage range scales
            // together.
            currentStats.minAttack.ModifyPercentage(GetDamageBonus());
            currentStats.maxAttack.ModifyPercentage(GetDamageBonus());
            Debug.Log(string.Format("after min:{0}, max:{1}", currentStats.minAttack.Max, currentStats.maxAttack.Max));

            

			ApplyAmplifyDamage();
		}
	}

	public void SetIsFirstNecromancer() {
		isFirstNecromancer = true;
    }

    private bool reachMaxSoul()
	{
		return soulCount >= maxSoulCount[skillLevel];
	}

	private int GetMaxSoulCount()
	{
		return maxSoulCount[skillLevel];
	}

	private float GetDamageBonus()
	{
		return damageBonuses[skillLevel];
	}

	private float GetAmplifyDamage()
	{
		return amplifyDamageBonuses[skillLevel];
	}

	/// <summary>
	/// These overloads take an explicit level instead of the current skillLevel.
	/// </summary>
	public int GetMaxSoulCount(int _skillLevel)
	{
		return maxSoulCount[_skillLevel];
	}

	public float GetDamageBonus(int _skillLevel)
	{
		return damageBonuses[_skillLevel];
	}

	public float GetAmplifyDamage(int _skillLevel)
	{
		return amplifyDamageBonuses[_skillLevel];
	}

    private void ApplyAmplifyDamageAtNewLevel()
    {
		if (!isFirstNecromancer)
		{
			return;
		}

		// Example: an amplify of 2 with 3 souls lowers each monster's damage reduction max by 6 at
		// once, the same total as three single kills.
		float currentAmplifyDamage = GetAmplifyDamage() * soulCount;
		foreach (var monster in GameplayManager.Instance.monsters)
		{
			monster.currentStats.damageReduction.ModifyMax(-currentAmplifyDamage);
			Debug.Log("amplify: " + monster.currentStats.damageReduction.Max);
		}
	}

	private void ApplyAmplifyDamage()
	{
		if (!isFirstNecromancer)
		{
			return;
		}

		// Per kill, only one soul's worth is applied, on top of whatever earlier kills already
		// subtracted.
		float currentAmplifyDamage = GetAmplifyDamage();
		foreach (var monster in GameplayManager.Instance.monsters)
		{
			monster.currentStats.damageReduction.ModifyMax(-currentAmplifyDamage);
			Debug.Log("amplify: " + monster.currentStats.damageReduction.Max.ToString("0.00"));
		}
	}
}
