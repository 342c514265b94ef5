/*
 * Runs a melee strike as a DOTween sequence. The caster slides onto previousTarget, and when that
 * move completes it applies basic damage and fires the caster's after-attack passive. It then
 * slides back to where it started, passes the turn and clears previousTarget if that unit died.
 */
using System.Collections.Generic;
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class MeleeAttack : Attack
{
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);
        
        attacking = true;
        this.moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);  
        // Captured before any tween runs so the return leg lands on the caster's original spot.
        Vector3 startMovePosition = caster.transform.position;
        RotateCasterToTarget(caster, previousTarget);
        var sequence = DOTween.Sequence();
        sequence.Append(caster.transform.DOMove(previousTarget.transform.position, this.moveTime).OnComplete(()=> {
            ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());
            caster.CastAfterAttackPassive();
        }));
        sequence.Append(caster.transform.DOMove(startMovePosition, this.moveTime));
        sequence.AppendCallback(()=>{
                
            GameplayManager.Instance.NextTurn(0.01f);
            if(previousTarget.IsDead())
            {
                previousTarget = null;
            }
        });
        sequence.Play();
    }
    
}
