/*
 * Fires one projectile from the caster at previousTarget. The prefab spawns on the caster, is
 * turned to face its flight and is tweened onto the target over the ARROW_SPEED constant. When the
 * flight ends, the projectile is destroyed and basic damage is applied. A trailing callback then
 * passes the turn and drops previousTarget if it died.
 */
using System.Collections.Generic;
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class NormalProjectileAttack : ProjectileAttack
{
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);
        Vector3 startMovePosition = caster.transform.position;
        RotateCasterToTarget(caster, previousTarget);
        
        GameObject projectile = Instantiate(this.projectilePrefab, caster.transform.position, Quaternion.identity);

        Attack.TargetDirection direction = GetTargetDirection(caster, previousTarget);
        Vector3 travelDirection = previousTarget.transform.position - projectile.transform.position;
        // With forward as the view axis and the travel vector as up, the sprite's up side faces
        // the target; a target straight to the right gives a 270 degree turn about Z.
        projectile.transform.rotation = Quaternion.LookRotation(Vector3.forward, travelDirection);

        Gamelogic.Grids.RectPoint attackerPoint = caster.cellPosition;
        Gamelogic.Grids.RectPoint targetPoint = previousTarget.cellPosition;
        int distance = attackerPoint.DistanceFrom(targetPoint);


        DamageValue damage = caster.currentStats.GetBasicDamage();
        var sequence = DOTween.Sequence();
        sequence.Append(projectile.transform.DOMove(previousTarget.transform.position, GameContants.GetValueConstant(GameContants.Values.ARROW_SPEED)).
        OnComplete(() => {
            Destroy(projectile);
            ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());

        }));
        sequence.AppendCallback(()=>{       
            GameplayManager.Instance.NextTurn(0.08f);
            if(previousTarget.IsDead())
            {
                previousTarget = null;
            }
        });
        sequence.Play();

    }
    

}
