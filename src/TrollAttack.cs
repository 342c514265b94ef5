/*
 * Chooses each turn between a melee charge at one picked hero and a stomp that damages every
 * living hero, by comparing attackCount with maxAttackCount. The charge moves the troll onto the
 * target, deals basic damage and moves back. It then passes the turn after 0.15 seconds and clears
 * a dead target. The stomp hops on the troll's own grid cell, shakes the dungeon, and applies
 * 0.8-scaled basic damage to each living hero in turn. It then passes the turn after moveTime plus
 * 0.15 seconds.
 */
using DG.Tweening;
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Troll attack: plain melee charges, with a stomp that hits every living hero once attackCount
/// reaches 5.
/// </summary>
public class TrollAttack : Attack
{
    public GameObject stompFX;
    private int maxAttackCount = 5;
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        // The two branches cover every value of attackCount, so exactly one attack runs per turn.
        if (attackCount >= maxAttackCount)
        {
            performStomAttack();
        }
        else if (attackCount < maxAttackCount)
        {
            performNormalAttack();
        }
    }

    /// <summary>
    /// attackCount is not changed here; Attack.AttackTarget raises it before each attack.
    /// </summary>
    private void performNormalAttack()
    {
        attacking = true;

        moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);

        // previousTarget is overwritten with a hero picked from the full hero list, so the hero
        // hit is the one picked here.
        previousTarget = PickTargets(GameplayManager.Instance.heroes.Cast<Unit>().ToList(), 1)[0];

        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);

        Sequence sequence = DOTween.Sequence();

        sequence
            .Append(
                caster.transform
                .DOMove(previousTarget.transform.position, moveTime)
                .OnComplete(() =>
                {
                    ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());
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

    private void performStomAttack()
    {
        // Resetting attackCount starts the count to the next stomp from zero.
        attackCount = 0;

        moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);

        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);

        Sequence sequence = DOTween.Sequence();

        RectPoint rectPoint = new RectPoint(caster.cellPosition.X, caster.cellPosition.Y);
        // pos is the world position of the troll's own cell, so DOJump makes one 3-unit-high hop
        // that lands where the troll already stands.
        Vector3 pos = GameplayManager.Instance.dungeon.grid[caster.cellPosition].transform.position;
        sequence
            .Append(
                caster.transform
                .DOJump(pos, 3f, 1, moveTime)
                .OnComplete(() =>
                {
                    GameplayManager.Instance.dungeon.Shake(0.5f, 1);
                    foreach (Hero unit in GameplayManager.Instance.heroes)
                    {
                        if (unit.IsDead())
                        {
                            continue;
                        }

                        // Damage is rolled separately for each hero, and each hit goes through
                        // ApplyDamageToTarget.
                        ApplyDamageToTarget(unit, caster.currentStats.GetBasicDamage(0.8f));
                    }
                }));

        sequence.AppendCallback(() =>
        {
            GameplayManager.Instance.NextTurn(moveTime + 0.15f);
        });
        sequence.Play();
    }
}
