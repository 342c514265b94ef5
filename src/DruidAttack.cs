/*
 * Plays the druid's ranged attack as three timed steps on one DOTween sequence. First comes a cast
 * effect after moveTime. 0.05 seconds later, the Druid's charge rises and the target takes basic
 * damage. After NEXT_TURN_DELAY, the turn advances and a dead target is cleared.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class DruidAttack : RangeAttack
{
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        attacking = true;

        moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);

        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);

        Sequence sequence = DOTween.Sequence();

        // Each step tweens the caster to its own position, so the tweens only mark time between
        // callbacks.
        sequence
            .Append(caster.transform
            .DOMove(caster.transform.position, moveTime)
            .OnComplete(() =>
            {
                CreateCastEffect();
            }));

        sequence
            .Append(caster.transform.DOMove(caster.transform.position, 0.05f)
            .OnComplete(() =>
            {
                Druid mage = (Druid)caster;
                // Charge rises before the damage is applied, on every attack whether or not the
                // hit connects.
                mage.IncreseChargeCount();
                ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());
            }));

        sequence
            .Append(caster.transform
            .DOMove(caster.transform.position, GameContants.Values.NEXT_TURN_DELAY)
            .OnComplete(() =>
            {
                GameplayManager.Instance.NextTurn(GameContants.Values.NEXT_TURN_DELAY);

                if (previousTarget.IsDead())
                {
                    previousTarget = null;
                }
            }));

        sequence.Play();
    }
}
