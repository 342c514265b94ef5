/*
 * Base passive that counts its casts in gotAttackedCount for subclasses to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveAfterGotAttacked : Passive
{
    [HideInInspector]
    public float incomingDamage;

    protected int gotAttackedCount;

    public override void Cast(List<Unit> additionTargets)
    {
        gotAttackedCount++;
    }
}
