/*
 * Binds a hero's stat fields to UI texts and a level-up button. Start wires the button to LevelUp.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class HeroStatPanel : MonoBehaviour
{

    /// <summary>
    /// Hidden from the inspector because these are set at runtime rather than in the scene.
    /// </summary>
    [HideInInspector]
    public int savedIndex;
    [HideInInspector]
    public Stats heroStat;
    public EquipmentPanel equipmentPanel;

    public Button levelUpButton;

    public Text levelUpText;

    public ImageAnimation heroImageAnimation;

    public Text heroClassText;

    public Text awakeningValueText;
    public Text levelValueText;
    public Text expValueText;

    public Text damageValueText;
    public Text healthValueText;
    public Text healthRegenValueText;
    public Text critValueText;
    public Text critDamageValueText;
    public Text evasionValueText;
    public Text damageReductionValueText;

    public Text goldBonusValueText;
    public Text expBonusValueText;

    private void Start() {
        // This adds a listener without clearing old ones, so it relies on Start running once per
        // component.
        levelUpButton.onClick.AddListener( () => { LevelUp(); });
    }

    public void RefreshData() {

    }

    public void UpdateTotalExpAndLevel() {
    }

    private string ConvertStaValueToString(float value) {
        // This floors rather than truncates: 3.9 gives "3" but -0.5 gives "-1".
        return ((int)Math.Floor(value)).ToString();
    }

    public void DecreaseLevel() {
    }

    public void IncreaseLevel() {
    }

    public void LevelUp() {
    }
}
