/*
 * Wraps a hit's damage, rolling a crit on construction and on every SetDamage.
 */
using UnityEngine;

public class DamageValue 
{
	private long damage; 
	private float critChance;
	private float critDamage;
	private bool crit;

	public DamageValue(long damage, float critChance, float critDamage) {
		this.damage = damage;
		this.critChance = critChance;
		this.critDamage = critDamage;
		ApplyCrit();
	}

	private void ApplyCrit() {
		// Rolls 1 to 100, so critChance 25 crits on 25 of 100 rolls; 200 damage at 50 crit damage
		// becomes 300.
		crit = Random.Range(1, 101) <= critChance;
		if (crit)
		{
			damage += (long)(damage * (critDamage/100));
		}
	}

	public void SetDamage(long damage)
	{
		this.damage = damage;
		ApplyCrit();
	}

	public long GetDamage() {
		return damage;
	}

	public bool IsCrit() {
		return crit;
	}
}
