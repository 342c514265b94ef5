/*
 * Wizard attack whose bolts drop onto targets from two units up and right of each one, with size
 * and damage scaled by the stored charge. AttackTarget hits previousTarget, plus one other living
 * monster chosen at random when the charge is four or more. performAttack launches the bolts 0.15
 * s apart, gives full damage to the first target and half to each later one, and schedules the
 * next turn after the last flight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class WizardAttack : ProjectileAttack
{
    int chargeCount;
    [HideInInspector]
    public int maxCharge;
    [HideInInspector]
    public float bonusDamagePerCharge;
    void Start()
    {
        chargeCount = 0;
        maxCharge = 10;
    }
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);
        
        // The list passed in is replaced by every monster in play, so the caller's targets only
        // reach the base call.
        targets = GameplayManager.Instance.monsters.Cast<Unit>().ToList();
        if(previousTarget != null)
        {
            List<Unit> realTargets = new List<Unit>{previousTarget};
            if(chargeCount >= 4)
            {
                List<Unit> otherAttackTargets = new List<Unit>(targets);
                otherAttackTargets.Remove(previousTarget);
                // Sorting by fresh Guids and taking one picks a random living monster other than
                // the main target; nothing is added if none remains.
                otherAttackTargets = otherAttackTargets.FindAll(x => x != null && !x.IsDead()).OrderBy(a => Guid.NewGuid()).Take(1).ToList();
                if(otherAttackTargets.Count > 0)
                    realTargets.Add(otherAttackTargets[0]);
                
            }
            performAttack(realTargets);
        }
    }

    public void performAttack(List<Unit> targets)
    {
        
        float delay = 0;
        
        Vector3 projectileScale = GetProjectileScale();
        // The scale must be read before GetDamage zeroes chargeCount, and damage is computed once
        // so every bolt in the volley shares it.
        DamageValue damage = GetDamage();
        for(int i = 0; i != targets.Count; ++i)
        {
            Unit target = targets[i];
            int targetIndex = i;
            Vector3 startMovePosition = caster.transform.position;
            RotateCasterToTarget(caster, target); 
            
            Vector3 shootFromPosition = new Vector3(target.transform.position.x + 2, target.transform.position.y + 2, 0);
            GameObject projectile = Instantiate(this.projectilePrefab, shootFromPosition, Quaternion.identity);
            
    

            Attack.TargetDirection direction = GetTargetDirection(caster, target);
            Vector3 travelDirection = target.transform.position - projectile.transform.position;
            projectile.transform.rotation = Quaternion.LookRotation(Vector3.forward, travelDirection);
            projectile.transform.localScale = projectileScale;
            var sequence = DOTween.Sequence();
            
            sequence.Append(projectile.transform.DOMove(target.transform.position, GameContants.GetValueConstant(GameContants.Values.ARROW_SPEED)).
            OnComplete(() => {
                Destroy(projectile);
                if(targetIndex == 0)
                    ApplyDamageToTarget(target, damage);
                else
                    ApplyDamageToTarget(target, GetReduceDamage(damage));
                caster.CastAfterAttackPassive();
                
            }));
            sequence.SetDelay(delay);

            sequence.Play();

            delay += 0.15f;
        }

        var nextTurnSequence = DOTween.Sequence();
        nextTurnSequence.AppendCallback(()=>{
            GameplayManager.Instance.NextTurn(0.15f);
        });
        // Waits for the flight time plus the stagger built up in the loop; with two targets the
        // delay ends at 0.3, so NextTurn is queued 0.15 s after the last bolt lands.
        nextTurnSequence.SetDelay(GameContants.GetValueConstant(GameContants.Values.ARROW_SPEED) + delay);
        nextTurnSequence.Play();
    }

    public void SetChargeCount(int chargeCount)
    {
        this.chargeCount = chargeCount;
    }

    public Vector3 GetProjectileScale()
    {
        // Grows 0.35 per charge up to 2.5; 4 charges give a scale of (2.4, 2.4, 1), and 8 or more
        // charges reach the cap of 3.5.
        float scale = chargeCount * 0.35f;
        if(scale >= 2.5f)
            scale = 2.5f;
        return new Vector3(1 + scale, 1 + scale, 1);
    }

    DamageValue GetDamage()
    {

        Wizard wizard = (Wizard)caster;
        int basicDmg = caster.GetCurrentStats().GetRandomAttack();
        float minBonusDmg = wizard.GetMinBonusDamagePerCharge(wizard.GetSkillLevel());
        float maxBonusDmg = wizard.GetMaxBonusDamagePerCharge(wizard.GetSkillLevel());
        // One per-charge roll is multiplied by the charge count, so a roll of 5 with 3 charges
        // adds 15 to the base attack before the int truncation.
        float bonusDmg = UnityEngine.Random.Range(minBonusDmg, maxBonusDmg) * chargeCount;
            
        int realDmg = (int)(basicDmg + bonusDmg);
            
        chargeCount = 0;
        wizard.ResetChargeCount();

        return new DamageValue(realDmg, wizard.currentStats.criticalChance.Max, wizard.currentStats.criticalDamage.Max);
    }
    DamageValue GetReduceDamage(DamageValue originalDamage)
    {
        Wizard wizard = (Wizard)caster;
        return new DamageValue((long)(originalDamage.GetDamage() * 0.5f), wizard.currentStats.criticalChance.Max, wizard.currentStats.criticalDamage.Max);
    }
}
