/*
 * Priest's ranged attack. It first calls Heal on the casting Priest, then chains DOMove tweens
 * that target the caster's own position and act only as timers: moveTime before the cast effect,
 * 0.05 s before basic damage lands, and NEXT_TURN_DELAY before the turn passes and a dead target
 * is cleared. The private helpers find the living hero with the lowest health ratio, compare the
 * Priest's charge with its heal requirement, and add 0.1 s of delay per living hero. The private
 * Heal resets the charge and applies the heal value to that hero.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class PriestAttack : RangeAttack
{
    
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        attacking = true;
        this.moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);  
        Vector3 startMovePosition = caster.transform.position;
        RotateCasterToTarget(caster, previousTarget);
        Priest priest = (Priest)caster;
        priest.Heal();
        var sequence = DOTween.Sequence();
        sequence.Append(caster.transform.DOMove(caster.transform.position, this.moveTime).OnComplete(() => {
            CreateCastEffect(); 
        })); 
        sequence.Append(caster.transform.DOMove(caster.transform.position, 0.05f).OnComplete(()=> {
            ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());
        }));
        sequence.Append(caster.transform.DOMove(caster.transform.position, GameContants.Values.NEXT_TURN_DELAY).OnComplete(()=> {
           
            GameplayManager.Instance.NextTurn(GameContants.Values.NEXT_TURN_DELAY);
            if(previousTarget.IsDead())
            {
                previousTarget = null;
            }
        }));
        
        sequence.Play();
    }
    private float GetHealDelay()
    {
        float delay = 0;
        List<Hero> heroList = GameplayManager.Instance.heroes;
        foreach (var hero in heroList)
        {
            if(!hero.IsDead())
            {
                delay += 0.1f;
            }
        }

        return delay;
    }
    private bool CanHeal()
    {
        Hero lowerHpHero = GetLowestHpHero();
        Debug.Log("lowers hp hero: " + lowerHpHero.gameObject.name);
        Priest priest = (Priest)caster;
        return priest.ChargeCount >= priest.RequiredChargeForHeal;
    }

    private Hero GetLowestHpHero()
    {
        List<Hero> heroList = GameplayManager.Instance.heroes;
        // The sort is ascending by health ratio, so the first living hero is the most hurt; with
        // ratios 0.8, 0.3 (dead) and 0.5, the 0.5 hero is chosen. If every hero is dead, the
        // result is null.
        foreach (var hero in heroList.OrderBy(o => o.currentStats.health.Ratio).ToList())
        {
            if(!hero.IsDead())
            {
                return hero;
            }
        }
        return null;
    }
    private void Heal()
    {
        Hero hero = GetLowestHpHero();
        if(hero == null)
            return;
        Priest priest = (Priest)caster;
        priest.ChargeCount = 0;
        int heal = (int)priest.GetHealValue();
        GameplayManager.Instance.CreateTextNumber(hero.transform, heal.ToString(), false, hero.transform.position, new Color(0f, 255f, 0f));
        hero.ModifyHealth(heal);
    }
}
