/*
 * A mark on the unit held in caster that damages that unit whenever it is attacked by a hero who
 * is not a Paladin, applied 0.15 seconds after the hit. SetEnable arms it with two charges, shows
 * it and notifies the listener. Each triggered hit spends one charge, and at zero the mark turns
 * itself off and reports OnMarkDestroyed. Update hides the object while it is off, keeps it on the
 * caster's position, and shuts the mark down with the same notification when the caster dies.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PaladinMark : PassiveAfterGotAttacked
{
    float damage;
    float heal;
    bool enable = false;
    int attackCount;
    PaladinMarkListener paladinMarkListener;
    public void SetPaladinMarkListener(PaladinMarkListener paladinMarkListener)
    {
        this.paladinMarkListener = paladinMarkListener;
    }

    void Update()
    {
        if(!enable)
            gameObject.SetActive(false);
        if(caster != null)
        {
            if(!caster.IsDead())
            {
                transform.position = caster.transform.position;
            }
            else
            {
                enable = false;
                gameObject.SetActive(false);
                 if(paladinMarkListener != null)
                {
                    paladinMarkListener.OnMarkDestroyed();
                }
            }
        }
        
        
    }
    public override void Cast(List<Unit> additionTargets)
    {
        if(!enable) return;
        base.Cast(additionTargets);
        // The first extra target is taken as the attacker and cast to Hero, so the list must be
        // non-empty and start with a Hero.
        Hero attacker = (Hero)additionTargets[0];
        if(attacker.heroClass.Equals(GameContants.HeroClass.Paladin.Value))
        {
            return;
        }
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(()=>{
            caster.ApplyDamage(damage);
            GameplayManager.CreateNumber(caster, (int)damage, false, new Color(255,0,0));
            Debug.Log("cast PaladinMark on: " + caster.gameObject.name);
            attackCount--;
            if(attackCount <= 0)
            {
                attackCount = 0;
                enable = false;
                if(paladinMarkListener != null)
                {
                    paladinMarkListener.OnMarkDestroyed();
                }
            }
        });
        sequence.SetDelay(0.15f);
        sequence.Play();
    }
    public void SetDamage(float damage)
    {
        this.damage = damage;
        Debug.Log("mark damage: " + damage);
    }

    public float GetDamage()
    {
        return damage;
    }

    public void SetHeal(float heal)
    {
        this.heal = heal;
    }

    public float GetHeal()
    {
        return heal;
    }

    public void SetEnable(bool enable)
    {
        this.enable = enable;
        // Any call, even SetEnable(false), resets the charges to two and reactivates the object;
        // if enable is false, Update hides it again on the next frame.
        attackCount = 2;
        gameObject.SetActive(true);
        if(paladinMarkListener != null)
        {
            paladinMarkListener.OnMarkEnabled();
        }
    }

    public interface PaladinMarkListener
    {
        void OnMarkEnabled();
        void OnMarkDestroyed();
    }

    public delegate void OnPaladinMarkDestroyed();

}
