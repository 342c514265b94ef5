/*
 * Describes a rune placed in the scene and formats its value for display. Init must run before
 * GetValue or GetSavedRune, since it creates the SavedRune both of them read.
 */
using UnityEngine;

public class RunePrefab : MonoBehaviour {
    public GameContants.RUNE_TYPE runeType;
    public Sprite icon;
    public string fullName;
    public string shortName;
    public string description;

    private SavedRune savedRune;

    public void Init(){
        savedRune = new SavedRune(GameContants.GetRuneTypeString(runeType), 0);
    }

    public string GetValue(){
        string value = savedRune.GetValue();
        // CRIT, CRIT_DMG and EVA get a percent sign, HP_REG gets "/turn", and GOLD and EXP get
        // "/drop". Any other type shows the bare value.
        if( runeType == GameContants.RUNE_TYPE.CRIT || runeType == GameContants.RUNE_TYPE.CRIT_DMG || runeType == GameContants.RUNE_TYPE.EVA){
            value += "%";
        }

        if( runeType == GameContants.RUNE_TYPE.HP_REG ){
            value += "/turn";
        }

        if( runeType == GameContants.RUNE_TYPE.GOLD || runeType == GameContants.RUNE_TYPE.EXP ){
            value += "/drop";
        }

        return value;
    }

    public SavedRune GetSavedRune(){
        return savedRune;
    }
}
