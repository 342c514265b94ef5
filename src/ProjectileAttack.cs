/*
 * Base for projectile attacks. It holds the projectile prefab and a speed field, and supplies
 * range targeting. GetAttackablePoints lists the cells in a rectangle around the caster, whose
 * half-sizes come from range, leaving out the caster's own cell. GetClosetUnit picks the unit
 * nearest the caster by grid distance.
 */
using System.Collections.Generic;
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class ProjectileAttack : Attack
{
    public GameObject projectilePrefab;
    public float projectileSpeed = 0.5f;
    /// <summary>
    /// Adds a Z rotation on top of the current one: 90 for Left, 180 for Down, 270 for Right and
    /// none for Up; any other value leaves the projectile as it is.
    /// </summary>
    protected void RotateProjectile(Attack.TargetDirection direction, GameObject projectile)
    {
        switch (direction)
        {
            case Attack.TargetDirection.Left:
                projectile.transform.Rotate(new Vector3(0f, 0f, 90f));
                break;
            case Attack.TargetDirection.Down:
                projectile.transform.Rotate(new Vector3(0f, 0f, 180));
                break;
            case Attack.TargetDirection.Right:
                projectile.transform.Rotate(new Vector3(0f, 0f, 270f));
                break;
            case Attack.TargetDirection.Up:
                projectile.transform.Rotate(new Vector3(0f, 0f, 0f));
                break;
        }
    }
     public override List<Gamelogic.Grids.RectPoint> GetAttackablePoints()
    {
        Gamelogic.Grids.RectPoint attackerPoint = caster.cellPosition;
        List<Gamelogic.Grids.RectPoint> attackablePoints = new List<Gamelogic.Grids.RectPoint>();
        // The range components are truncated to int, so range (2,1) spans 5 by 3 cells, giving 14
        // points once the caster's cell is skipped; cells off the grid are kept.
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
