/*
 * Gives the beholder a ranged attack that becomes a petrifying wave on every fourth counted call.
 * A normal call shoots one random living hero through PerformAttack, after an optional cast
 * effect. The wave hits up to two random living heroes with basic damage and stops each one it
 * lands on. Either path then hands the turn on through GameplayManager.NextTurn.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class BeholderAttack : RangeAttack
{
    public GameObject waveFX;
    /// <summary>
    /// After a reset to 0, three normal attacks (counter 1 to 3) come before the next wave at 4.
    /// </summary>
    int maxAttackCount = 4;

    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);
        if (this.attackCount >= maxAttackCount)
        {
            performExplosionAttack();
        }
        else if (attackCount < maxAttackCount)
        {
            performNormalAttack();
        }
        caster.CastAfterAttackPassive();
    }

    private void performExplosionAttack()
    {
        this.attackCount = 0;
        this.moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);
        Vector3 targetPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);
        var sequence = DOTween.Sequence();
        sequence.Append(caster.transform.DOMove(caster.transform.position, moveTime).OnComplete(() =>
        {
            SoundManager.Instance.Play("Fantasy_Big_Deep_Impact_2");
            GameplayManager.Instance.dungeon.Shake(0.5f, 1);
            CreateFXImpact(caster,waveFX);
            List<Unit> units = new List<Hero>(GameplayManager.Instance.heroes).Cast<Unit>().ToList();
            // With fewer than two living heroes there are fewer targets; with none there are no
            // hits.
            List<Unit> targets = PickTargets(units,2);
            foreach (Unit target in targets)
            {
                if (target.IsDead())
                {
                    continue;
                }
                bool evaded =this.ApplyDamageToTarget(target, caster.currentStats.GetBasicDamage());
                // Only landed hits petrify, for 2; every hero needs a Stonable component here.
                if (!evaded)
                {
                    target.GetComponent<Stonable>().ActivateStop(2);
                }
            }
        }));
        sequence.AppendCallback(() =>
        {
            GameplayManager.Instance.NextTurn(moveTime+ 0.15f);
        });
        sequence.Play();
    }

    private void performNormalAttack()
    {
        previousTarget = PickTargets(GameplayManager.Instance.heroes.Cast<Unit>().ToList(), 1)[0];
        attacking = true;
        this.moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);

        Vector3 targetPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);
        var sequence = DOTween.Sequence();
        if (this.castEffectPrefab != null)
        {
            sequence.Append(caster.transform.DOMove(caster.transform.position, moveTime).OnComplete(() => {
                this.CreateCastEffect();
            }));
        }

        sequence.AppendCallback(() =>
        {
            PerformAttack(previousTarget);
        });

        sequence.AppendCallback(() =>
        {
            GameplayManager.Instance.NextTurn(0.15f);
        });
        // The whole normal sequence, cast effect included, starts one UNIT_MOVE_TIME after the
        // call.
        sequence.SetDelay(GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME));
        sequence.Play();
    }
}
