/*
 * Shows a hero's health as a bar fill and a "current/max" label built from the passed stats, and
 * lets the health bar be shown or hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeroHUD : MonoBehaviour
{
    public Image hpImage;
    public Text hpText;
    public Image expImage;
    public Text levelText;
    public Text expText;
    public Text moneyText;
    public Text skillText;
    public List<Button> slotButtons;

    public void UpdateHp(Stats stats)
    {
        Debug.Log("current hp: " + stats.health.Current);
        hpImage.fillAmount = stats.health.Ratio;
        // Negative health shows as 0, and fractions round up, so 12.3 shows as 13.
        int current = stats.health.Current < 0 ? 0 : (int)Math.Ceiling(stats.health.Current);
        int max = (int)Math.Ceiling(stats.health.Max);
        hpText.text = current + "/" + max;
    }

    public void SetEnable(bool enable)
    {
        // Only the health bar's object is toggled, not the other fields.
        this.hpImage.gameObject.SetActive(enable);
    }
}
