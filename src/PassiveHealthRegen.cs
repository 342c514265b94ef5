/*
 * Heals its living caster by the health regen stat on each cast; Init sets the cast delay from
 * HP_REGEN_DELAY.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class PassiveHealthRegen : Passive
{
    public override void Init(Unit caster)
    {
        base.Init(caster);
        this.castTime = GameContants.Values.HP_REGEN_DELAY;
    }

    public override void Cast(List<Unit> additionTargets)
    {
        if (caster.IsDead())
            return;
        
		// Rounded up, so a regen of 2.1 heals 3; CanCast rules out a regen of zero or less.
		int regenValue = Mathf.CeilToInt(caster.GetCurrentStats().healthRegen.Max);
		caster.Heal(regenValue);
    }

    public override bool CanCast()
    {
        return caster.GetCurrentStats().healthRegen.Max > 0;
    }
}
