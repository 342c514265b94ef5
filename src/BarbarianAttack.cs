/*
 * Runs the barbarian's melee turn: the caster dashes onto its target, deals basic damage on
 * arrival, dashes back, then passes the turn. After each hit, the Barbarian unit either gains
 * charge or uses up a fury attack, depending on its own fury flag. This class also keeps its own
 * chargeCount, fed by SetChargeCount and by being attacked. Once that count reaches
 * maxChargeCount, it turns fury on and arms three fury attacks.
 */
using DG.Tweening;
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BarbarianAttack : Attack
{
    private int chargeCount;
    private int maxChargeCount = 10;
    private bool enableFury;
    private int furyAttackCount;
    private readonly int maxFuryAttackCount = 3;
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        attacking = true;

        moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);

        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);

        Sequence sequence = DOTween.Sequence();

        sequence
            .Append(caster.transform.DOMove(previousTarget.transform.position, moveTime)
            .OnComplete(() =>
            {
                ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());
                caster.CastAfterAttackPassive();

                // Fury state is read from the Barbarian unit, not from this class's enableFury
                // field.
                if (!IsFuryEnabled())
                {
                    IncreaseChargeFromAttack();
                }
                else
                {
                    UpdateFuryAttack();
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

    private void UpdateBarbarianPassive()
    {
    }

    public void SetChargeCount(int chargeCount)
    {
        this.chargeCount = chargeCount;
        UpdateChargeCount();
    }

    public void IncreaseChargeFromAttack()
    {
        Barbarian barbarian = (Barbarian)caster;
        barbarian.IncreaseChargeCountFromAttack();
    }

    private bool IsFuryEnabled()
    {
        Barbarian barbarian = (Barbarian)caster;
        return barbarian.IsFuryEnabled();
    }

    public void IncreaseChargeFromGotAttacked()
    {
        // While this class's enableFury is set, hits taken add no charge.
        if (enableFury)
            return;

        // Each hit taken adds 2, so five hits starting from 0 reach the threshold of 10.
        chargeCount += 2;

        UpdateChargeCount();
    }

    public void EnableFuryAttack()
    {
        furyAttackCount = maxFuryAttackCount;
    }

    private void UpdateChargeCount()
    {
        // Any surplus above the threshold is dropped: a count of 11 resets to 0, not 1.
        if (chargeCount >= maxChargeCount)
        {
            chargeCount = 0;
            furyAttackCount = maxFuryAttackCount;
            enableFury = true;
            Barbarian barbarian = (Barbarian)caster;
            barbarian.SetEnableFury(enableFury);
        }
    }

    private void UpdateFuryAttack()
    {
        // Counts down from maxFuryAttackCount, and fury on the Barbarian is switched off only when
        // the count lands exactly on 0.
        furyAttackCount--;

        if (furyAttackCount == 0)
        {
            Barbarian barbarian = (Barbarian)caster;
            barbarian.SetEnableFury(false);
        }
    }


}
