/*
 * Base for ranged attacks. It holds an optional cast-effect prefab and timing fields.
 * CreateCastEffect spawns that effect on the caster and destroys it after 0.2 seconds.
 * PerformAttack shows the impact effect on a target and applies basic damage. Its targeting
 * helpers work like ProjectileAttack's: a rectangle of cells around the caster without its own
 * cell, and the unit nearest the caster by grid distance.
 */
using System.Collections.Generic;
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class RangeAttack : Attack
{
    public GameObject castEffectPrefab;
    public float castTime, attackEffectTime;
    
    protected void CreateCastEffect()
    {
        if(castEffectPrefab == null)
            return;
        GameObject cast = Instantiate(castEffectPrefab, caster.transform.position, Quaternion.identity);
        Destroy(cast, 0.2f);
    }
    protected void PerformAttack(Unit target)
    {
        CreateFXImpact(target);

        ApplyDamageToTarget(target, caster.currentStats.GetBasicDamage());
    }


    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);
    }
    public override List<Gamelogic.Grids.RectPoint> GetAttackablePoints()
    {
        Gamelogic.Grids.RectPoint attackerPoint = caster.cellPosition;
        List<Gamelogic.Grids.RectPoint> attackablePoints = new List<Gamelogic.Grids.RectPoint>();
        for (int x = attackerPoint.X - (int)range.x ; x <= attackerPoint.X + (int)range.x ; ++x )
        
            for (int y = attackerPoint.Y - (int)range.y; y <= attackerPoint.Y + (int)range.y ; ++y )
            {
                Gamelogic.Grids.RectPoint point = new Gamelogic.Grids.RectPoint(x, y);
                
                if(point == attackerPoint)
                    continue;
            
                attackablePoints.Add(point);
                
            }
        return attackablePoints;
    }
    public Unit GetClosetUnit(List<Unit> units)
    {
        // Throws on an empty list. Only a strictly smaller distance replaces the pick, so ties
        // keep the earlier unit; distances 3, 2, 2 select the second.
        Unit closetUnit = units[0];
        Gamelogic.Grids.RectPoint casterPosition = caster.cellPosition;
        for(int i = 1; i != units.Count; ++i)
        {
            int distance = closetUnit.cellPosition.DistanceFrom(casterPosition);
            int newDistance = units[i].cellPosition.DistanceFrom(casterPosition);
            if(distance > newDistance)
            {
                closetUnit = units[i];
            }
        }
        return closetUnit;
    }
}
