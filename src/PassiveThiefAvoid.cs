/*
 * Stacks a flat attack bonus on a Thief each time it casts, up to a cap, and can take the whole
 * stack off or apply it again. Init must run first: it casts the caster to Thief, which throws for
 * any other unit type, and sets a cap of five stacks at 3 per stack.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;


public class PassiveThiefAvoid : Passive
{
    [HideInInspector]
    public Thief thief;

    // Bonus
    private int maxCountBonus;
    private int currentBonusCount;
    private Stats bonusStats;
    private Stats currentBonusStats;

    // Bonus amount per passive
    private float bonusMinAttackPerPassive;
    private float bonusMaxAttackPerPassive;

    public override void Init(Unit caster)
    {
        base.Init(caster);
        thief = (Thief)caster;
        maxCountBonus = 5;
        currentBonusCount = 0;
        bonusMinAttackPerPassive = 3;
        bonusMaxAttackPerPassive = 3;
    }

    public override void Cast(List<Unit> additionTargets)
    {
        base.Cast(additionTargets);

        // Once five stacks are reached a cast changes nothing; a full stack comes to 5 × 3 = 15
        // per attack stat.
        if(currentBonusCount < maxCountBonus)
        {
            currentBonusCount++;
            thief.currentStats.minAttack.Modify(bonusMinAttackPerPassive, bonusMinAttackPerPassive);
            thief.currentStats.maxAttack.Modify(bonusMaxAttackPerPassive, bonusMinAttackPerPassive);
        }
    }

    public override void Reset()
    {
        if(currentBonusCount == 0)
        {
            return;
        }

        // Removes the whole stack in one step; for example, 4 stacks take off 12. It then clears
        // the count, so later casts build up from zero.
        float fixedBonusMinAttack = bonusMinAttackPerPassive * currentBonusCount;
        float fixedBonusMaxAttack = bonusMaxAttackPerPassive * currentBonusCount;

        thief.currentStats.minAttack.Modify(-fixedBonusMinAttack, -fixedBonusMinAttack);
        thief.currentStats.maxAttack.Modify(-fixedBonusMaxAttack, -fixedBonusMinAttack);

        currentBonusCount = 0;
    }

    public override void RestoreStats()
    {
        base.RestoreStats();

        if (currentBonusCount == 0)
        {
            return;
        }

        // Applies count × 3 again without changing the count, so each call adds the full stack
        // once more; with a count of zero it does nothing.
        float fixedBonusMinAttack = bonusMinAttackPerPassive * currentBonusCount;
        float fixedBonusMaxAttack = bonusMaxAttackPerPassive * currentBonusCount;
		thief.currentStats.minAttack.Modify(fixedBonusMinAttack, fixedBonusMinAttack);
		thief.currentStats.maxAttack.Modify(fixedBonusMaxAttack, fixedBonusMaxAttack);
    }
}
