/*
 * Alternates the ogre between normal melee hits and a stun jump, choosing by normalAttackCount.
 * Each path picks its own hero target and runs a DOTween sequence that moves onto the target,
 * applies damage, moves back, then passes the turn. A normal hit deals basic damage and plays an
 * impact sound if one is registered. The stun jump shakes the dungeon, deals 15% of basic damage,
 * and calls ActivateStop(2) on a hero that did not evade.
 */
using DG.Tweening;
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OgreAttack : Attack
{
    [SerializeField]
    public GameObject stompFX;
    private int maxAttackCount = 3;
    private int normalAttackCount;
    [SerializeField]
    public string soundFXStunImpact;
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        // normalAttackCount counts normal hits since the last stun. With maxAttackCount 3, three normal
        // hits are followed by one stun, and then the count starts again from 0.
        if (normalAttackCount >= maxAttackCount)
        {
            performStunAttack();
        }
        else if (normalAttackCount < maxAttackCount)
        {
            performNormalAttack();
        }

        // This runs as soon as a sequence is started, so the after-attack passive fires before the
        // hit lands.
        caster.CastAfterAttackPassive();
    }

    private void performNormalAttack()
    {
        normalAttackCount++;

        attacking = true;

        moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);

        // previousTarget is overwritten with one hero picked from the full hero list, and that
        // hero is the one charged and hit.
        previousTarget = PickTargets(GameplayManager.Instance.heroes.Cast<Unit>().ToList(), 1)[0];

        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);

        Sequence sequence = DOTween.Sequence();

        sequence
            .Append(caster.transform.DOMove(previousTarget.transform.position, moveTime)
            .OnComplete(() =>
            {
                ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());

                // The sound plays only when SoundManager knows the name, so an unset or unknown
                // clip is skipped.
                if (SoundManager.Instance.SoundExists(soundFXImpact))
                {
                    SoundManager.Instance.Play(soundFXImpact);
                }
            }));

        sequence.Append(caster.transform.DOMove(oldPosition, moveTime));

        sequence.AppendCallback(() =>
        {
            GameplayManager.Instance.NextTurn(0.15f);

            if (previousTarget.IsDead())
            {
                previousTarget = null;
            }
        });

        sequence.Play();
    }

    private void performStunAttack()
    {
        normalAttackCount = 0;
        moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);
        // The stun path keeps its target in a local variable and leaves previousTarget unchanged.
        Unit target = PickTarget(GameplayManager.Instance.heroes.Cast<Unit>().ToList());

        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, target);

        Sequence sequence = DOTween.Sequence();
        sequence
            .Append(caster.transform.DOJump(target.transform.position, 3f, 1, moveTime)
            .OnComplete(() =>
            {
                GameplayManager.Instance.dungeon.Shake(0.5f, 1);

                DamageValue originalDamage = caster.currentStats.GetBasicDamage();
                // Example: basic damage of 200 becomes (long)(200 * 0.15) = 30, while the roll's
                // crit flag is kept.
                originalDamage.SetDamage((long)(originalDamage.GetDamage() * 0.15f));

                bool evaded = ApplyDamageToTarget(target, originalDamage);
                if (!evaded)
                {
                    // The stun is applied only to a target that did not evade the hit, and it
                    // assumes the target has a Stunable component.
                    target.GetComponent<Stunable>().ActivateStop(2);

                    if (SoundManager.Instance.SoundExists(soundFXStunImpact))
                    {
                        SoundManager.Instance.Play(soundFXStunImpact);
                    }
                }
            }));

        sequence.Append(caster.transform.DOMove(oldPosition, moveTime));

        sequence.AppendCallback(() =>
        {
            GameplayManager.Instance.NextTurn(moveTime + 0.15f);
        });

        sequence.Play();
    }
}
