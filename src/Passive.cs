/*
 * Base for effects a unit carries. Init binds the unit, and the virtual hooks by default do
 * nothing, report no decay and always allow a cast, so a subclass overrides only what it needs.
 */
using DG.Tweening;
using Gamelogic.Grids;
using System.Collections.Generic;
using UnityEngine;

public class Passive : MonoBehaviour 
{
    /// <summary>
    /// Filled by Init rather than the Inspector, so any hook that reads it needs Init to run first.
    /// </summary>
    [HideInInspector]
    public Unit caster;
    public PassiveType passiveType;
    public float castTime;

    public enum PassiveType
    {
        BeforeAttack,
        AfterAttack,
        AfterGotAttacked
    }
    
    public virtual void Init(Unit caster)
    {
        this.caster = caster;
    }

    public virtual void Cast(List<Unit> additionTargets) { }
    public virtual void Reset() { }
    public virtual void RestoreStats() { }
    
    public virtual bool IsDecay()
    {
        return false;
    }

    public virtual void UpdateNextTurn()
    {
        
    }

    public float GetCastTime()
    {
        return GameContants.GetValueConstant(castTime);
    }

    public virtual bool CanCast()
    {
        return true;
    }
}
