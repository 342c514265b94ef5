/*
 * Boss monster that reports its death to GameplayManager and then, in Update, blends its blood
 * shader from 0 to 1 over totalTime seconds.
 */
using UnityEngine;

public class Boss : Monster {
	public string bossKey;

	private float totalTime = 5;
	private float updateBloodTime;
	private bool finishUpdateBlood;
	private float bloodValue;
	private _2dxFX_Blood bloodFX;
	// Use this for initialization

	void Awake()
	{
		bloodFX = GetComponent<_2dxFX_Blood>();
	}

	// Update is called once per frame
	void Update () {
		if (IsDead() && !finishUpdateBlood)
		{
			// Adds the fraction of totalTime elapsed this frame; Lerp clamps at 1, which ends the
			// animation after about five seconds.
			updateBloodTime += Time.deltaTime/totalTime;
			bloodValue = Mathf.Lerp(0, 1, updateBloodTime);
			bloodFX.TurnToLiquid = bloodValue;
			if (bloodValue >= 1)
			{
				finishUpdateBlood = true;
			}
		}
	}

	public override void OnDie()
	{	
		GameplayManager.Instance.DropGold(monsterType);
		GameplayManager.Instance.UpdateBossDie(bossKey, totalTime);
		GameplayManager.Instance.OnNotifiedMonsterDie(this);
	}

	public override int ApplyDamage(float damage)
	{
		float damageReduction = currentStats.damageReduction.Current;
		// Reduction is a truncated percentage: 250 damage at 12 percent is reduced by 30, so 220
		// is applied.
		int newDamageReduction =  (int)(damage * (damageReduction/100));
		int actualDamage = (int)(damage - newDamageReduction);

		currentStats.health.Modify(-actualDamage);
		if (currentStats.health.Current <= 0)
		{
			OnDie();
		}
		return actualDamage;
	}
}
