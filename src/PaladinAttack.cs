/*
 * Runs the paladin's melee dash and ties it to a mark that lives on the hit unit as an
 * after-got-attacked passive. After each hit, the target's existing mark is re-enabled, or a new
 * mark is made from markPrefab with damage and heal values from the Paladin. Marks report back
 * through the PaladinMarkListener interface. This class then turns the Paladin's damage reduction
 * bonus on when a mark is enabled and off when one is destroyed.
 */
using DG.Tweening;
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PaladinAttack : Attack, PaladinMark.PaladinMarkListener
{
    public PaladinMark markPrefab;

    private int markDetonateCount;

    List<PaladinMark> paladinMarks = new List<PaladinMark>();
    List<Unit> attachedUnits = new List<Unit>();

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
                // Runs on every hit, after the damage and the after-attack passive.
                UpdateMarkOfThisTarget(previousTarget);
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

    private void UpdateMarkOfThisTarget(Unit target)
    {
        // A mark already present is reused, so this path never puts a second mark on the same
        // unit.
        if (target.CheckAfterGotAttackedPassiveExist(typeof(PaladinMark)))
        {
            PaladinMark mark = (PaladinMark)target.GetPassiveAfterGotAttack(typeof(PaladinMark));
            mark.SetEnable(true);
        }
        else
        {
            AttachMark(target);
        }
    }

    private bool DoesThisUnitHaveMark(Unit unit)
    {
        return unit.CheckAfterGotAttackedPassiveExist(typeof(PaladinMark));
    }

    private void AttachMark(Unit unitToBeAttached)
    {
        Paladin paladin = (Paladin)caster;

        PaladinMark paladinMark = Instantiate(markPrefab);
        // Registering this listener is what routes the mark's enable and destroy events back to
        // the Paladin.
        paladinMark.SetPaladinMarkListener(this);
        // The damage is the sum of the two Paladin ratios at creation time. A reused mark is only
        // re-enabled and keeps its first values.
        paladinMark.SetDamage(paladin.GetMarkDamageFromDamageRatio() + paladin.GetMarkDamageFromHpRatio());
        paladinMark.SetHeal(paladin.GetHeal());

        unitToBeAttached.AddAfterGotAttackedPassive(paladinMark);
        paladinMark.SetEnable(true);
        Debug.Log("Add mark: " + unitToBeAttached.gameObject.name);
    }

    private void UpdateDamageReductionBonus()
    {
    }

    public void IncreaseDetonateCount()
    {
    }

    void PaladinMark.PaladinMarkListener.OnMarkEnabled()
    {
        // The bonus follows the latest mark event: an enable sets it on, and a destroy sets it
        // off.
        Paladin paladin = (Paladin)this.caster;
        paladin.SetEnableDamageReductionBonus(true);
    }

    void PaladinMark.PaladinMarkListener.OnMarkDestroyed()
    {
        Paladin paladin = (Paladin)this.caster;
        paladin.SetEnableDamageReductionBonus(false);
    }
}
