/*
 * Init stores the caster as a Priest along with its skill level. Heal restores every living hero
 * whose heal cooldown is not running. Cast does nothing, and CanCast always allows it.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PriestHeal : Passive
{
    private Priest priest;
    private int skillLevel;

    public override void Init(Unit caster)
    {
        base.Init(caster);
        this.priest = (Priest)caster;
        this.skillLevel = priest.GetSkillLevel();
        this.castTime = GameContants.Values.HP_REGEN_DELAY;
    }

    public override void Cast(List<Unit> additionTargets)
    {
    }

    public override bool CanCast()
    {
        return true;
    }

    // Using "System.Linq" Library
    private Hero GetLowestHpHero()
    {
        // Sorts heroes by health ratio, lowest first, and returns the first living one, or null if
        // every hero is dead or the list is empty.
        var heroList = GameplayManager.Instance.heroes;

        foreach (var item in heroList.OrderBy(o => o.currentStats.health.Ratio).ToList())
        {
            if (!item.IsDead())
            {
                return item;
            }
        }
        return null;
    }

    public void Heal()
    {
        SoundManager.Instance.Play("heal");
        // Clears the priest's ChargeCount before anyone is healed.
        priest.ChargeCount = 0;
        float delay = 0.1f;
        var heroList = GameplayManager.Instance.heroes;

        foreach (Hero hero in heroList)
        {
            if (hero.IsDead())
            {
                continue;
            }
            if(hero.GetCurrentPriestHealCooldown() > 0)
            {
                continue;
            }
            // The amount comes from missing health now, not when the tween fires, and the cast to
            // int drops the fraction, so 12.7 becomes 12. Only a cooldown of exactly zero is
            // restarted.
            int healValue = (int)priest.GetHealValue(hero.currentStats.GetMissingHealth());
            if(hero.GetCurrentPriestHealCooldown() == 0)
            {
                hero.ResetPriestHealCooldown();
            }

            var s = DOTween.Sequence();
            s.AppendCallback(() => {
                hero.Heal(healValue);
            });
            s.SetDelay(delay);
            s.Play();
            // Heals are staggered in list order: 0.1 s, then 0.18 s, then 0.26 s.
            delay += 0.08f;
        }
    }
}
