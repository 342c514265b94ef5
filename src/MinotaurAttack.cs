/*
 * Gives the minotaur a melee attack that becomes a roar against all heroes on every fourth counted
 * call. A normal attack lunges at one random living hero. The roar deals reduced damage to every
 * living hero and weakens each one it lands on. Both paths call GameplayManager.NextTurn at the
 * end of their tween sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class MinotaurAttack : Attack
{
    public GameObject roarFX;
    /// <summary>
    /// After a reset to 0, counter values 1 to 3 attack normally and 4 roars.
    /// </summary>
    int maxAttackCount = 4;

    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);
        if (this.attackCount >= maxAttackCount)
        {
            performRoarAttack();
        }
        else if(attackCount < maxAttackCount)
        {
            performNormalAttack();
        }
        caster.CastAfterAttackPassive();
    }

    private void performNormalAttack()
    {
        attacking = true;
        this.moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);
        previousTarget = PickTargets(GameplayManager.Instance.heroes.Cast<Unit>().ToList(),1)[0];
        Vector3 oldPosition = caster.transform.position;

        RotateCasterToTarget(caster, previousTarget);
        var sequence = DOTween.Sequence();
        // Lunges to the target, hits on arrival, then returns to the start position kept in
        // oldPosition.
        sequence.Append(caster.transform.DOMove(previousTarget.transform.position, moveTime).OnComplete(() =>
        {
            this.ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage() );
        }));
        sequence.Append(caster.transform.DOMove(oldPosition, moveTime));

        sequence.AppendCallback(()=>
        {
            GameplayManager.Instance.NextTurn(0.15f);
            // Clearing a dead target lets the next base AttackTarget call take a new one from its
            // list.
            if (previousTarget.IsDead())
            {
                previousTarget = null;
            }
        });
        sequence.Play();
    }

    private void performRoarAttack()
    {
        this.attackCount = 0;
        this.moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);

        var sequence = DOTween.Sequence();
        sequence.Append(caster.transform.DOMove(caster.transform.position, moveTime).OnComplete(() =>
        {
            GameplayManager.Instance.dungeon.Shake(0.5f, 1);
            this.CreateFXImpact(caster, roarFX);
            List<Unit> units = new List<Hero>(GameplayManager.Instance.heroes).Cast<Unit>().ToList();
            foreach(Unit target in units)
            {
                if(target.IsDead())
                {
                    continue;
                }
                DamageValue damage = caster.GetCurrentStats().GetBasicDamage();
                // Roar damage is 85% of the base, truncated: 20 becomes 17, and 15 becomes 12.
                int damageValue = (int)(damage.GetDamage() * 0.85f);
                damage.SetDamage(damageValue);
                bool evaded = this.ApplyDamageToTarget(target, damage);
                if(!evaded)
                {
                    // Only heroes that did not evade get the debuff; each of them needs a
                    // DamageReductionDebuff component.
                    target.GetComponent<DamageReductionDebuff>().Activate(10f, 2);
                }
            }
        }));
        sequence.AppendCallback(() =>
        {
            GameplayManager.Instance.NextTurn(moveTime + 0.15f);
        });
        sequence.Play();
    }
}
