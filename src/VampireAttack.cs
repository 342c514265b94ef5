/*
 * Gives the vampire a melee charge on most turns and a drain attack once attackCount reaches
 * maxAttackCount 2. The drain resets the count, picks one hero, and plays an effect and knockback.
 * It then lowers that hero's health by basic damage and heals the caster by 5% of its maximum
 * health, all at once. Only its turn advance waits on a delayed sequence. The charge moves onto
 * previousTarget, applies basic damage and moves back, then passes the turn and clears a dead
 * target.
 */
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class VampireAttack : Attack
{
    public GameObject vampiricFX;
    private int maxAttackCount = 2;
    public void performVampiricAttack()
    {
        attackCount = 0;

        Unit target = PickTarget(GameplayManager.Instance.heroes.Cast<Unit>().ToList());
        CreateFXImpact(target, vampiricFX);
        ApplyImpactForceToTarget(caster, target);

        DamageValue damage = caster.GetCurrentStats().GetBasicDamage();
        GameplayManager.Instance.CreateTextNumber(target.transform, damage.GetDamage().ToString(), damage.IsCrit(),
            target.transform.position, new Color(255, 0, 0));
        // Health is lowered directly rather than through ApplyDamageToTarget, and OnGetAttacked is
        // then given the amount dealt.
        target.ModifyHealth(-damage.GetDamage());
        target.OnGetAttacked(caster, damage.GetDamage());

        // Example: a maximum health of 1000 gives (int)(0.05 * 1000) = 50 healing, whatever damage
        // was dealt.
        int heal = (int)(0.05f * caster.currentStats.health.Max);
        GameplayManager.Instance.CreateTextNumber(caster.transform, heal.ToString(), false,
            caster.transform.position, new Color(0, 255, 0));
        caster.ModifyHealth(heal);

        Sequence sequence = DOTween.Sequence();

        sequence.AppendCallback(() =>
        {
            GameplayManager.Instance.NextTurn(0.15f);
        });
        // The sequence holds no movement tween, so this delay of UNIT_MOVE_TIME alone holds back
        // the turn advance.
        sequence.SetDelay(GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME));
        sequence.Play();
    }

    private void performNormalAttack()
    {
        attacking = true;

        moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);

        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);

        Sequence sequence = DOTween.Sequence();

        sequence.Append(caster.transform.DOMove(previousTarget.transform.position, moveTime).OnComplete(() =>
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

    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        // performVampiricAttack resets attackCount itself, so after each drain the charges start
        // again from a count of 0.
        if (attackCount < maxAttackCount)
        {
            performNormalAttack();
        }
        else
        {
            performVampiricAttack();
        }
    }
}
