/*
 * Fires an arrow sprite from the archer at its current target. Damage is computed before the
 * flight starts and applied when the tween reaches the target. One DOTween sequence moves the
 * projectile, then applies the hit and the after-attack passive, then advances the turn and clears
 * a dead target. Damage adds a random attack roll, a per-cell distance bonus from the skill level,
 * and a periodic bonus from the target's missing health.
 */
using DG.Tweening;
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArcherAttack : ProjectileAttack
{
    private int maxAttackCount;
    [HideInInspector]
    public float bonusCriticalDamage;
    [HideInInspector]
    public float bonusHeal;
    [HideInInspector]
    public float bonusHealFromMissingHealth;
    private float bonusAttackPerDistance;
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);

        GameObject projectile = Instantiate(projectilePrefab, caster.transform.position, Quaternion.identity);

        TargetDirection direction = GetTargetDirection(caster, previousTarget);

        //If projectile is 2D
        Vector3 directionProjectile = previousTarget.transform.position - projectile.transform.position;
        // LookRotation with Vector3.forward as the forward axis turns the sprite in the 2D plane
        // so that its up axis points at the target.
        projectile.transform.rotation = Quaternion.LookRotation(Vector3.forward, directionProjectile);

        RectPoint casterRectPoint = caster.cellPosition;
        RectPoint targetRectPoint = previousTarget.cellPosition;
        int distance = casterRectPoint.DistanceFrom(targetRectPoint);

        // Distance and missing health are read at launch, so damage does not change if the
        // target's state changes during the flight.
        DamageValue damage = GetAttackDamage(distance, previousTarget.currentStats.GetMissingHealth());

        Sequence sequence = DOTween.Sequence();

        sequence.Append(projectile.transform
            .DOMove(previousTarget.transform.position, GameContants.GetValueConstant(GameContants.Values.ARROW_SPEED))
            .OnComplete(() =>
            {

                Destroy(projectile);
                ApplyDamageToTarget(previousTarget, damage);
                caster.CastAfterAttackPassive();
            }));

        sequence.AppendCallback(() =>
        {
            GameplayManager.Instance.NextTurn(0.08f);

            if (previousTarget.IsDead())
            {
                previousTarget = null;
            }
        });

        sequence.Play();
    }

    private DamageValue GetAttackDamage(int distance, float missingHealth)
    {
        Debug.Log("attackCount: " + attackCount);
        Archer archer = (Archer)caster;

        int damage = caster.currentStats.GetRandomAttack();
        // The bonus is cast to int before the multiply, so its fraction is dropped: a bonus of 2.7
        // at distance 3 adds 2 * 3 = 6.
        damage += (int)archer.GetDistanceBonusDamage(archer.GetSkillLevel()) * distance;

        // When attackCount reaches 4, the bonus is added and the count is reset.
        if (attackCount >= 4)
        {
            attackCount = 0;

            // Example: 500 missing health gives (int)(0.02 * 500) = 10 extra damage.
            int missingHealthDamage = (int)(0.02f * missingHealth); //2% MISSING HEALTH

            damage += missingHealthDamage;
            Debug.Log("missingHealth damage: " + missingHealthDamage);
        }
        // Critical chance and critical damage come from the Max of each archer stat.
        return new DamageValue(damage, archer.currentStats.criticalChance.Max, archer.currentStats.criticalDamage.Max);
    }
}
