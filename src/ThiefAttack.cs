/*
 * Thief melee attack that rolls for a double strike on every attack. Both paths dash to the
 * target, apply basic damage when the dash ends and dash back. On a double strike, if the target
 * survived the first hit, a second hit of skill-based damage follows 0.25 s later. The
 * after-attack passive fires once, right after the sequence starts rather than when damage lands,
 * and the turn passes when the return dash finishes.
 */
using System.Collections.Generic;
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class ThiefAttack : Attack
{
    [HideInInspector]
    public float doubleAttackChance = 35;
    [HideInInspector]
    public float bonusDoubleAttackDamage = 1;
    [HideInInspector]
    public float bonusDoubleAttackDamageRatio = 70;
    private int maxAttackCount = 2;


    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);
        
        attacking = true;
        this.moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);  

        if (CanDoDoubleAttack())
        {
            CastDoubleAttack();
        }
        else
        {
            CastSingleAttack();
        }

        caster.CastAfterAttackPassive();
    }

    private void CastSingleAttack()
    {
        Vector3 startMovePosition = caster.transform.position;
        RotateCasterToTarget(caster, previousTarget);
        var sequence = DOTween.Sequence();
        sequence.Append(caster.transform.DOMove(previousTarget.transform.position, this.moveTime).OnComplete(()=> {
            ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());
        }));
        sequence.Append(caster.transform.DOMove(startMovePosition, this.moveTime));
        sequence.AppendCallback(()=>{
                
            GameplayManager.Instance.NextTurn(0.15f);
            if(previousTarget.IsDead())
            {
                previousTarget = null;
            }
        });
        sequence.Play();
    }

    private void CastDoubleAttack()
    {
        // Resets the member attackCount before the double-attack sequence begins.
        attackCount = 0;
        Vector3 startMovePosition = caster.transform.position;
        RotateCasterToTarget(caster, previousTarget);
        var sequence = DOTween.Sequence();
        sequence.Append(caster.transform.DOMove(previousTarget.transform.position, this.moveTime).OnComplete(()=> {
            ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());
            if(!previousTarget.IsDead() )
            {
                // A separate sequence lets the extra hit land 0.25 s later while the return dash
                // runs, rather than holding the dash up.
                Sequence doubleAttackSequence = DOTween.Sequence();
                doubleAttackSequence.AppendCallback(()=>{
                    ApplyDamageToTarget(previousTarget, GetDoubleAttackDamage());
                });
                doubleAttackSequence.SetDelay(0.25f);

                doubleAttackSequence.Play();
            }
                
        }));
        sequence.Append(caster.transform.DOMove(startMovePosition, this.moveTime));
        sequence.OnComplete(()=>{
                
            GameplayManager.Instance.NextTurn(0.25f);
            if(previousTarget.IsDead())
            {
                previousTarget = null;
            }
        });
        sequence.Play();
    }

    private bool CanDoDoubleAttack()
    {
        // Integer Random.Range excludes its upper bound, giving 1 to 100; with the default chance
        // of 35, rolls 1 through 35 succeed, a 35 percent chance.
        return Random.Range(1, 101) <= doubleAttackChance;
    }

    private DamageValue GetDoubleAttackDamage()
    {
        Thief thief = (Thief)caster;

        int skillLevel = thief.GetSkillLevel();
        float minDmg = thief.GetMinDoubleStrikeDamage(skillLevel);
        float maxDmg = thief.GetMaxDoubleStrikeDamage(skillLevel);
        // Float Random.Range includes both bounds; a range of 40 to 60 can yield 52.7, which the
        // long cast truncates to 52. Crit chance and crit damage are the caster's current maxima.
        float dmg = Random.Range(minDmg, maxDmg);

            
        return new DamageValue((long)dmg, caster.GetCurrentStats().criticalChance.Max, caster.GetCurrentStats().criticalDamage.Max);
    }
}
