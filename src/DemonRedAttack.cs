/*
 * Makes the red demon hit every living hero at once, because AttackTarget always takes the
 * explosion path. After a pause of moveTime, the dungeon shakes and an impact effect plays on the
 * caster. Each living hero is then knocked back and loses health rolled separately for that hero.
 * Finally the sequence passes the turn with a delay of moveTime plus 0.15 seconds.
 */
using DG.Tweening;
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DemonRedAttack : Attack
{
    public GameObject explosionFX;
    private int attackCount = 0;
    private int maxAttackCount = 3;
    public override void AttackTarget(List<Unit> targets)
    {
        base.AttackTarget(targets);

        performExplosionAttack();
    }

    private void performNormalAttack()
    {

    }

    private void performExplosionAttack()
    {
        attackCount = 0;
        moveTime = GameContants.GetValueConstant(GameContants.Values.UNIT_MOVE_TIME);

        Vector3 oldPosition = caster.transform.position;
        RotateCasterToTarget(caster, previousTarget);

        Sequence sequence = DOTween.Sequence();

        RectPoint rectPoint = new RectPoint(caster.cellPosition.X, caster.cellPosition.Y);
        Vector3 pos = GameplayManager.Instance.dungeon.grid[caster.cellPosition].transform.position;
        // DOMove to the caster's own position serves only as a timed wait before the explosion.
        sequence
            .Append(
                caster.transform
                .DOMove(caster.transform.position, moveTime)
                .OnComplete(() =>
                {
                    GameplayManager.Instance.dungeon.Shake(0.5f, 1);
                    CreateFXImpact(caster, explosionFX);
                    foreach (Hero unit in GameplayManager.Instance.heroes)
                    {
                        if (unit.IsDead())
                        {
                            continue;
                        }
                        // Damage is rolled inside the loop, so each hero gets its own roll and its
                        // own crit.
                        DamageValue damage = caster.GetCurrentStats().GetBasicDamage();
                        ApplyImpactForceToTarget(caster, unit);
                        GameplayManager.Instance.CreateTextNumber(unit.transform, damage.GetDamage().ToString(), damage.IsCrit(),
                            unit.transform.position, new Color(255, 0, 0));
                        // Health is lowered directly rather than through ApplyDamageToTarget, and
                        // OnGetAttacked is then given the amount dealt.
                        unit.ModifyHealth(-damage.GetDamage());
                        unit.OnGetAttacked(caster, damage.GetDamage());
                    }
                }));

        sequence.AppendCallback(() =>
        {
            GameplayManager.Instance.NextTurn(moveTime + 0.15f);
        });
        sequence.Play();
    }
}
