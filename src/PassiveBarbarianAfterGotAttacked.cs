/*
 * Barbarian passive: once the inherited count reaches three while enable is false, it logs and
 * resets the count to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveBarbarianAfterGotAttacked : PassiveAfterGotAttacked
{
    private readonly int MAX_COOLDOWN = 3;
    private int maxGotAttackedCount = 3;
    private int maxPassiveLast = 5;

    private int currentPassiveCooldown = 3;
    private Barbarian barbarian;

    private bool enable;

    public override void Init(Unit caster)
    {
        base.Init(caster);
        // This cast throws InvalidCastException if the caster is not a Barbarian.
        barbarian = (Barbarian)caster;
        enable = false;
    }

    public override void Cast(List<Unit> additionTargets)
    {
        base.Cast(additionTargets);

        if(gotAttackedCount >= maxGotAttackedCount && !enable)
        {
            Debug.Log("Enable BarbarianAfterGotAttackedPassive");
            gotAttackedCount = 0;
        }
    }
}
