/*
 * Gives a Thief a fixed evasion bonus once at Init and, on each cast, an extra bonus for every
 * listed target standing directly next to it. Each Cast first removes the previous cast's bonus,
 * then counts neighbours again and applies the new total, so only the latest count is in effect.
 * previousBonusCount carries that count from one cast to the next.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Gamelogic.Grids;

public class PassiveThiefBonusEvasion : Passive
{

    [HideInInspector]
    private float permanentEvasionBonus;
    [HideInInspector]
    private float bonusPerSurroundedMonster;
    private int previousBonusCount;
    private Thief thief;

    public override void Init(Unit caster)
    {
        base.Init(caster);
        this.thief = (Thief)caster;
        // Both amounts are 100; the permanent bonus is added here, so every Init call adds it
        // again.
        this.permanentEvasionBonus = 100;
        this.bonusPerSurroundedMonster = 100;
        this.previousBonusCount = 0;

        Debug.Log(string.Format("permanentEvasionBonus: {0}, before: {1}", permanentEvasionBonus, thief.currentStats.evasionChance.Max));
        thief.currentStats.evasionChance.Modify(permanentEvasionBonus, permanentEvasionBonus);
        Debug.Log(string.Format("permanentEvasionBonus: {0}, after: {1}", permanentEvasionBonus, thief.currentStats.evasionChance.Max));
    }

    public override void Cast(List<Unit> additionTargets)
    {
        base.Cast(additionTargets);
        // Removes the last cast's bonus before the count is reset; for example, 2 neighbours last
        // time removes 200.
        if (previousBonusCount > 0)
        {
            float previousBonus = previousBonusCount * bonusPerSurroundedMonster;
            thief.currentStats.evasionChance.Modify(-previousBonus, -previousBonus);
            if (previousBonusCount != 0)
            {
                Debug.Log(string.Format("previousBonusCount: {0}, previousBonus: {1}, current evasion: {2}"
                    , previousBonusCount, previousBonus, thief.currentStats.evasionChance.Max));
            }
            previousBonusCount = 0;
        }
        RectPoint thiefCellPoint = thief.cellPosition;
        // The four cells that share an edge with the Thief; diagonal cells do not count.
        List<RectPoint> listAroundCells = new List<RectPoint>(){
            new RectPoint(thiefCellPoint.X, thiefCellPoint.Y+1),
            new RectPoint(thiefCellPoint.X+1, thiefCellPoint.Y),
            new RectPoint(thiefCellPoint.X, thiefCellPoint.Y-1),
            new RectPoint(thiefCellPoint.X-1, thiefCellPoint.Y),
        };

        // additionTargets must not be null. The four cells are distinct, so a target matches at
        // most one of them and each adjacent target adds exactly one.
        foreach (var monster in additionTargets)
        {
            RectPoint monsterCellPoint = monster.cellPosition;
            foreach (var cell in listAroundCells)
            {
                if (monsterCellPoint.Equals(cell))
                {
                    this.previousBonusCount += 1; 
                    continue;
                }
            }
        }
        
        // With 3 adjacent targets the bonus is 300; with none, 0 is applied and nothing is logged.
        float newBonus = previousBonusCount * bonusPerSurroundedMonster;
        thief.currentStats.evasionChance.Modify(newBonus, newBonus);
        if (previousBonusCount != 0)
        {
            Debug.Log(string.Format("previousBonusCount: {0}, newBonus: {1}, current evasion: {2}"
                , previousBonusCount, newBonus, thief.currentStats.evasionChance.Max));
        }
    }

    public override void RestoreStats()
    {
        base.RestoreStats();
    }
}
