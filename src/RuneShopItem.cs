/*
 * Displays one rune offered in the shop. Init copies the icon, full name, short name and
 * description plus value from a rune prefab and keeps a callback for purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneShopItem : MonoBehaviour
{
    public Text runeNameText;
    public Text runeShortNameText;
    public Text runeRankText;
    public Text runeDetailText;

    public Text priceText;

    public Image runeImage;

    public Button buyButton;

    private RunePrefab runePrefab;
    private RuneShopItemInterface callback;

    public interface RuneShopItemInterface {
        void onBuyRune();
    }
    

    /// <summary>
    /// The rank and price texts are not filled here.
    /// </summary>
    public void Init(RunePrefab runePrefab, RuneShopItemInterface callback) {
        this.runePrefab = runePrefab;
        this.callback = callback;

        runeImage.sprite = runePrefab.icon;
        runeNameText.text = runePrefab.fullName;
        runeShortNameText.text = runePrefab.shortName;
        // The detail text puts the description on one line and the prefab's GetValue result on the
        // next.
        runeDetailText.text = runePrefab.description + "\n" + runePrefab.GetValue();
    }

    public void UpdateBuyButton() {
    }
}
