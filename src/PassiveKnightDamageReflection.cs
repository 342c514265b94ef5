/*
 * Knight passive that adds nothing to the inherited cast counter.
 */
using UnityEngine;
using Gamelogic.Grids;

public class PassiveKnightDamageReflection : PassiveAfterGotAttacked
{
    
}
