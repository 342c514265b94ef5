/*
 * Fires a projectile from the protector at its current target. On arrival it lowers the
 * DruidProtector's attack count, destroys the projectile and applies basic damage. A final
 * callback then passes the turn after 0.08 seconds and clears the target if it died.
 */
using DG.Tweening;
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DruidProtectorAttack : ProjectileAttack
{
    private int maxAttackCount = 4;
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);

        GameObject projectile = Instantiate(projectilePrefab, caster.transform.position, Quaternion.identity);

        TargetDirection direction = GetTargetDirection(caster, previousTarget);

        //If projectile is 2D
        Vector3 directionProjectile = previousTarget.transform.position - projectile.transform.position;
        // Turns the 2D sprite in its plane so that its up axis points at the target.
        projectile.transform.rotation = Quaternion.LookRotation(Vector3.forward, directionProjectile);

        RectPoint casterRectPoint = caster.cellPosition;
        RectPoint targetRectPoint = previousTarget.cellPosition;
        int distance = casterRectPoint.DistanceFrom(targetRectPoint);

        DamageValue damage = caster.currentStats.GetBasicDamage();

        Sequence sequence = DOTween.Sequence();

        sequence.Append(projectile.transform
            .DOMove(previousTarget.transform.position, GameContants.GetValueConstant(GameContants.Values.ARROW_SPEED))
            .OnComplete(() =>
            {
                DruidProtector druidProtector = (DruidProtector)caster;
                // The count drops once for each projectile that lands, before the damage is dealt.
                druidProtector.DecreseAttackCount();
                Destroy(projectile);
                ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());
            }));

        sequence.AppendCallback(() =>
        {
            // This callback follows the projectile tween in the sequence, so the turn passes only
            // after the hit.
            GameplayManager.Instance.NextTurn(0.08f);

            if (previousTarget.IsDead())
            {
                previousTarget = null;
            }
        });

        sequence.Play();
    }
}
