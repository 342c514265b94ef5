/*
 * Builds the shop texts for the merchant call-out upgrade. It has no after value, and the before
 * value is one fixed sentence, so only the description changes with level.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ReloadButtonUpgrade : UpgradeItem
{
    
    public override string GetUpgradeType() {
        return GameContants.PartyUpgrade.ReloadButtonUpgrade.Value;
    }
    
    public override string GetAfterValue() {
        // An empty after text means the after line has nothing level-specific to show.
        return string.Empty;
    }

    public override string GetBeforeValue() {
        return "Enable Merchant to call out for new heroes for hiring a full team";
    }
    
    public override string GetDescription() {
        return string.Format("Call out\n(LV.{0}/{1})", GetCurrentLevel(), GetMaxLevel());
    }
}
