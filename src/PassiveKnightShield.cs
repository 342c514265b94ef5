/*
 * Counts the hits the caster takes and raises a shield once enough have landed. While the shield
 * is up, each further hit uses one charge and heals the caster after a delay. Init must run first:
 * it sets the caster, builds the hidden shield as a child of the caster and sets five hits to
 * raise the shield and three charges to lower it. The hit that raises the shield does not heal;
 * only the three shielded hits do.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class PassiveKnightShield : PassiveAfterGotAttacked
{
    [HideInInspector]
    public int attackCount;
    [HideInInspector]
    public int maxAttackCount;
    [HideInInspector]
    public int shieldLeftCount;
    [HideInInspector]
    public Unit target;
    public bool shieldActive;
    public GameObject shieldPrefab;
    private GameObject shieldGameObject;

    private float bonusReflectionDamage = 20;
    private float bonusHealthRegen = 10;

    /// <summary>
    /// Stored as a percentage, so the default 20 comes back as 0.2.
    /// </summary>
    public float GetBonusReflectionDamage()
    {
        return bonusReflectionDamage / 100;
    }

    public override void Cast(List<Unit> additionTargets)
    {
        if (!shieldActive)
        {
            // Clamped at maxAttackCount; with the limit 5, the fifth hit reaches it.
            attackCount = (attackCount + 1) >= maxAttackCount ? maxAttackCount : attackCount + 1;
            Debug.Log("PassiveKnightParry: " + attackCount);
            if (attackCount >= maxAttackCount)
            {
                shieldGameObject.SetActive(true);
                shieldActive = true;
                attackCount = 0;
                shieldLeftCount = 3;
            }
        }
        else
        {
            // Clamped at zero; the third shielded hit takes 3 down to 0 and hides the shield.
            shieldLeftCount = (shieldLeftCount - 1) <= 0 ? 0 : shieldLeftCount - 1;

            HealKnight();

            if (shieldLeftCount <= 0)
            {
                shieldGameObject.SetActive(false);
                shieldActive = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (shieldActive)
        {
            shieldGameObject.transform.position = caster.transform.position;
        }
    }

    public override void Init(Unit caster)
    {
        // Sets caster directly before CreateShield, which parents the shield to the caster's
        // transform.
        this.caster = caster;
        shieldActive = false;
        CreateShield();
        attackCount = 0;
        maxAttackCount = 5;
        shieldLeftCount = 3;

        bonusHealthRegen = 10;
    }

    private void HealKnight()
    {
        var s = DOTween.Sequence();
        s.AppendCallback(() => {
            // The text shows the heal rounded up, while ModifyHealth gets the raw value; with the
            // default 10 both are 10.
            int healValue = Mathf.CeilToInt(bonusHealthRegen);
			GameplayManager.Instance.CreateTextNumber(caster.transform, healValue.ToString(), false, 
				caster.transform.position, new Color(0, 255, 0));
			caster.ModifyHealth(bonusHealthRegen);
            caster.UpdateHpHUD();
        });
        // The heal fires after the KNIGHT_SHIELD_HEAL_TIME delay, not at the moment of the hit.
        s.SetDelay(GameContants.GetValueConstant(GameContants.Values.KNIGHT_SHIELD_HEAL_TIME));
        s.Play();
    }

    public void CreateShield()
    {
        shieldGameObject = Instantiate(shieldPrefab, caster.transform);
        shieldGameObject.SetActive(false);
    }
}
