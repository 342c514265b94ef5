/*
 * A shield that, while enabled, raises its unit's damage-reduction maximum by a bonus. When that
 * unit is attacked, it reflects a fixed damage back to the attacker once and then breaks.
 * SetEnable is the only switch: it shows or hides the object and adds or subtracts the bonus, so
 * calls must alternate, and the bonus must be set before Init or Attach enables it. Update keeps
 * the shield on the unit and hides it when the unit dies.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class TemplarShield : PassiveAfterGotAttacked
{
    public SpriteRenderer sprite;
    float damageReductionBonus, reflectDamage;
    bool enable;
    
    public override void Init(Unit caster)
    {
        base.Init(caster);
        SetEnable(true);
    }
    public void SetDamageReductionBonus(float bonus)
    {
        damageReductionBonus = bonus;
    }
    public void SetReflectDamageBonus(float bonus)
    {
        reflectDamage = bonus;
    }
    private void Update()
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
                // This path clears enable directly instead of calling SetEnable, so the reduction
                // bonus is not subtracted here.
                enable = false;
                gameObject.SetActive(false);
            }
        }
    }

    public void Attach(Unit unitToBeAttached)
    {
        base.Init(unitToBeAttached);
        transform.SetParent(caster.transform);
        transform.position = new Vector3(0, -0.5f, 0);
        SetEnable(true);
    }

    public override bool CanCast()
    {
        return enable;
    }
    
    public override void Cast(List<Unit> additionTargets)
    {
        base.Cast(additionTargets);
        Unit attacker = additionTargets[0];
        if(attacker == null || attacker.IsDead())
            return;
        // A random delay of 0 to 0.15 s staggers the reflections when several attackers hit at
        // once.
        float delay = UnityEngine.Random.Range(0f, 0.15f);
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(()=>{
            // A hit within the delay of an earlier one finds the shield already broken.
            if(!enable)
                return;
            SoundManager.Instance.Play("BlockShieldMetal02");
            float realdmg = attacker.ApplyDamage(reflectDamage);
            GameplayManager.CreateNumber(attacker, (int)realdmg, false, new Color(255,0,0));
            SetEnable(false);
        });
        sequence.SetDelay(delay);
        sequence.Play();
    }

    public void SetEnable(bool enable)
    {
        gameObject.SetActive(enable);
        this.enable = enable;
        if(enable)
        {
            caster.currentStats.damageReduction.ModifyMax(damageReductionBonus);
        }
        else
        {
            caster.currentStats.damageReduction.ModifyMax(-damageReductionBonus);
        }
    }
}
