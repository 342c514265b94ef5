/*
 * Runs a ranged attack that hits one random target on most turns. Once every maxCount + 1 turns,
 * it instead hits up to totalTarget distinct random targets. After an initial delay, a DOTween
 * sequence plays an optional cast effect, performs the hit or hits, then advances the turn.
 */
using DG.Tweening;
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CountRangeAttack : RangeAttack
{
    public int maxCount;
    private int currentCount;

    private void Start()
    {
        currentCount = 0;
    }
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        // Random.Range with int arguments excludes its upper bound, so any index of
        // previousTargets can be chosen.
        previousTarget = previousTargets[Random.Range(0, previousTargets.Count)];

        attacking = true;

        moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);

        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);

        Sequence sequence = DOTween.Sequence();

        if (castEffectPrefab != null)
        {
            // Moving the caster to its own position only waits moveTime before the cast effect is
            // created.
            sequence
                .Append(caster.transform
                .DOMove(caster.transform.position, moveTime)
                .OnComplete(() =>
                {
                    CreateCastEffect();
                }));
        }

        sequence.AppendCallback(() =>
        {
            // With maxCount 3, turns 1 to 3 hit one target, and turn 4 resets the count and runs
            // the multi-target branch.
            if (currentCount < maxCount)
            {
                currentCount++;
                PerformAttack(previousTarget);
            }
            else if (currentCount >= maxCount)
            {
                currentCount = 0;
                // Removing each chosen unit from a copy means no target is hit twice in one
                // volley. The loop stops early when fewer than totalTarget remain.
                var RemainUnit = new List<Unit>(previousTargets);
                for (int i = 0; i != totalTarget; i++)
                {
                    if (RemainUnit.Count == 0)
                        break;

                    int index = Random.Range(0, RemainUnit.Count);
                    Unit target = RemainUnit[index];

                    PerformAttack(target);
                    RemainUnit.Remove(target);
                }
            }
        });

        sequence.AppendCallback(() =>
        {
            GameplayManager.Instance.NextTurn(0.15f);
        });
        sequence.SetDelay(GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME));
        sequence.Play();
    }

}
