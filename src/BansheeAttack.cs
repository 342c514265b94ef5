/*
 * Gives the banshee a two-mode ranged attack driven by the counter from Attack. After the base
 * call advances attackCount, the banshee either fires a normal shot at one random living hero
 * through PerformAttack, or, once the count reaches three, resets it and strikes every living hero
 * with thunder in a staggered chain. Both paths end by asking GameplayManager for the next turn.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using System;

public class BansheeAttack : RangeAttack
{
    public GameObject thunderFX;
    /// <summary>
    /// After a reset to 0, the next two calls read 1 and 2 and attack normally; the third reads 3
    /// and explodes.
    /// </summary>
    int maxAttackCount =3;

    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);
        if (this.attackCount >= maxAttackCount)
        {
            performExplosionAttack();
        }
        else if(attackCount < maxAttackCount)
        {
            performNormalAttack();
        }
        // Runs once per call, in addition to the call ApplyDamageToTarget makes for each landed
        // hit.
        caster.CastAfterAttackPassive();
    }

    private void performExplosionAttack()
    {
        this.attackCount = 0;
        this.moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);
        Vector3 targetPosition = caster.transform.position;
        
        RotateCasterToTarget(caster, previousTarget);
        float delay = 0;
        var sequence = DOTween.Sequence();
        sequence.Append(caster.transform.DOMove(caster.transform.position, moveTime).OnComplete(() =>
        {
            GameplayManager.Instance.dungeon.Shake(0.5f, 1);
            List<Unit> units = new List<Hero>(GameplayManager.Instance.heroes).Cast<Unit>().ToList();
            units = units.OrderBy(a => Guid.NewGuid()).ToList();
            Debug.Log("heroes : " +units.Count);
            foreach (Unit target in units)
            {
                if (target.IsDead())
                {
                    continue;
                }
                var s = DOTween.Sequence();

                s.AppendCallback(() =>
                {
                    SoundManager.Instance.Play("Magic_Sparkle_Poof_Hit_3");
                    CreateFXImpact(target, thunderFX);
                    DamageValue damage = caster.GetCurrentStats().GetBasicDamage();
                    Debug.Log("banshee dmg: " + damage.GetDamage()+ ", target: " + target.gameObject.name);
                    this.ApplyDamageToTarget(target, damage);
                });
                s.SetDelay(delay);
                s.Play();
                // Only living heroes advance the delay: three of them are hit at 0, 0.15 and 0.30
                // s, leaving delay at 0.45.
                delay += 0.15f;
            }
        }));

        sequence.AppendCallback(() =>
        {
            // The closure reads delay after the loop has run, so the turn ends at moveTime plus
            // the whole chain.
            GameplayManager.Instance.NextTurn(moveTime + delay);
        });
        sequence.Play();
    }

    private void performNormalAttack()
    {
        // Replaces the base's target with a random living hero; at least one must be alive, or
        // indexing the empty result fails.
        previousTarget = PickTargets(GameplayManager.Instance.heroes.Cast<Unit>().ToList(), 1)[0];
        this.attacking = true;
        this.moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);
        Vector3 targetPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);
        var sequence = DOTween.Sequence();
        if (this.castEffectPrefab != null)
        {
            sequence.Append(caster.transform.DOMove(caster.transform.position, moveTime).OnComplete(() =>
            {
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
        sequence.SetDelay(GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME));
        sequence.Play();
    }
}
