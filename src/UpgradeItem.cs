/*
 * Base for upgrade entries that have an icon; subclasses override the string getters. The level
 * helpers read the current level from the saved game using the key from GetUpgradeType, and read
 * the cap from GameContants.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour
{
    public Sprite icon;

    public virtual string GetDescription()
    {
        return string.Empty;
    }

    public virtual string GetBeforeValue()
    {
        return string.Empty;
    }

    public virtual string GetAfterValue()
    {
        return string.Empty;
    }

    public virtual string GetUpgradeType()
    {
        return string.Empty;
    }

    protected long GetCurrentLevel()
    {
        NewSavedGame savedGame = GameDataManager.Instance.GetNewSavedGame();
        return savedGame.GetUpgradeLevel(GetUpgradeType());
    }

    protected long GetNextLevel()
    {
        NewSavedGame savedGame = GameDataManager.Instance.GetNewSavedGame();
        long currLevel = savedGame.GetUpgradeLevel(GetUpgradeType());
        long nextLevel = (currLevel + 1);
        // The long goes through Mathf.Clamp as a float and is cast back. At the cap the next level
        // stays put (current 5 of max 5 gives 5), and it never drops below 1.
        return (long)Mathf.Clamp(nextLevel, 1, GameContants.GetMaxUpgradeLevel(GetUpgradeType()));
    }

    protected long GetMaxLevel()
    {
        return GameContants.GetMaxUpgradeLevel(GetUpgradeType());
    }
}
