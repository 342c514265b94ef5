/*
 * Performs a ranged hit without moving the caster. When a cast-effect prefab is set, a DOMove onto
 * the caster's own position serves only as a moveTime timer before the effect spawns. Damage and
 * the after-attack passive follow, then the turn passes and a dead target is cleared, all after a
 * start delay of UNIT_MOVE_TIME.
 */
using System.Collections.Generic;
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class NormalRangeAttack : RangeAttack
{
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        attacking = true;
        this.moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);  


        Vector3 startMovePosition = caster.transform.position;
        RotateCasterToTarget(caster, previousTarget);
        var sequence = DOTween.Sequence();
        // Without a prefab, damage follows the start delay straight away.
        if(this.castEffectPrefab != null)
        {
            sequence.Append(caster.transform.DOMove(caster.transform.position, this.moveTime).OnComplete(() => {
                CreateCastEffect();           
            }));
        }
        sequence.AppendCallback(()=>{
            
            ApplyDamageToTarget(previousTarget, caster.currentStats.GetBasicDamage());
            caster.CastAfterAttackPassive();
        });
        sequence.AppendCallback(()=>{
                
            GameplayManager.Instance.NextTurn(0.15f);
            if(previousTarget.IsDead())
            {
                previousTarget = null;
            }
        });
        sequence.SetDelay(GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME));
        sequence.Play();

        

    }
    
}
