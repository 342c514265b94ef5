/*
 * Lowers the caster's minimum and maximum attack by a percentage for a set number of turns and
 * shows an icon beside the caster while the debuff lasts. Activate applies the cut once and starts
 * the count. Each UpdateNextTurn call advances the count, and the call that reaches the limit
 * hides the icon and applies the same percentage back with a positive sign. The caster must
 * already be set through Passive.Init, because Activate reads its stats.
 */
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class DamageReductionDebuff : OvertimeDebuff
{
    public GameObject debuffIcon;
    private float debuffPercent;

    void Start()
    {
        debuffIcon.SetActive(false);
    }

    void Update()
    {
        if (caster != null && activate == true)
        {
            if (!caster.IsDead())
            {
                // Each frame the icon sits 0.2 units right of and 0.15 units below the caster, on
                // z = 0; once the caster is dead the icon is hidden instead.
                debuffIcon.transform.position = new Vector3(caster.transform.position.x + 0.2f, caster.transform.position.y - 0.15f,0);
            }
            else
            {
                debuffIcon.SetActive(false);
            }
        }
    }

    public void Activate(float percent, int maxDecayCount)
    {
        // A second Activate while the debuff runs is ignored, so it neither stacks nor restarts
        // the count.
        if (this.activate == true)
        {
            return;
        }
        this.maxDecayCount = maxDecayCount;
        this.decayCount = 0;
        this.activate = true;
        debuffIcon.SetActive(true);

        this.debuffPercent = percent;
        Debug.Log("Activate DamageReductionDebuff");
        Debug.Log(string.Format("before debuff: {0}~{1}", caster.currentStats.minAttack.Max, caster.currentStats.maxAttack.Max) );
        caster.currentStats.minAttack.ModifyPercentage(-debuffPercent);
        caster.currentStats.maxAttack.ModifyPercentage(-debuffPercent);
        Debug.Log(string.Format("after debuff: {0}~{1}", caster.currentStats.minAttack.Max, caster.currentStats.maxAttack.Max) );
    }

    public override void UpdateNextTurn()
    {
        if (this.activate == false)
        {
            return;
        }

        this.decayCount++;
        // With maxDecayCount 3, attack returns on the third call; a limit of 0 or less ends the
        // debuff on the first call.
        if (this.decayCount >= this.maxDecayCount)
        {
            this.activate = false;
            debuffIcon.SetActive(false);
            caster.currentStats.minAttack.ModifyPercentage(debuffPercent);
            caster.currentStats.maxAttack.ModifyPercentage(debuffPercent);
        }
    }
}
