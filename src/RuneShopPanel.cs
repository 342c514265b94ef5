/*
 * Builds the rune shop list and keeps every entry's buy button up to date. Start creates one shop
 * row per RUNE_NAME entry except NONE, each backed by its own instantiated and initialised rune
 * prefab. Each entry then refreshes all buy buttons through the shared interface after a purchase,
 * and the panel does the same on enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RuneShopPanel : MonoBehaviour, RuneShopItem.RuneShopItemInterface {

    public RectTransform listParent;
    public RuneShopItem runeShopItemPrefab;

    private List<RuneShopItem> runeShopItems = new List<RuneShopItem>();

    private List<RunePrefab> runePrefabs = new List<RunePrefab>();

    void Start()
    {
        foreach (var item in GameContants.RUNE_NAME) {
            if (item.Key != GameContants.RUNE_TYPE.NONE) {

                RuneShopItem instance = Object.Instantiate(runeShopItemPrefab);
                instance.GetComponent<RectTransform>().SetParent(listParent);
                // SetParent keeps the world scale by default, so the local scale is reset to 1 to
                // match the list.
                instance.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);

                // The shop initialises an instantiated copy, leaving the prefab held by
                // RunePrefabManager untouched.
                RunePrefab prefab = Object.Instantiate(RunePrefabManager.Instance.GetRunePrefab(item.Key));
                prefab.Init();
                runePrefabs.Add(prefab);

                instance.Init(prefab, this);
                runeShopItems.Add(instance);
            }
        }
    }

    void RuneShopItem.RuneShopItemInterface.onBuyRune() {
        UpdateAllRuneShopItems();
    }

    /// <summary>
    /// On the first activation OnEnable runs before Start, so the list is still empty and nothing
    /// updates. Later activations refresh every entry.
    /// </summary>
    private void OnEnable() {
        UpdateAllRuneShopItems();
    }

    public void UpdateAllRuneShopItems() {
        foreach (var item in runeShopItems) {
            item.UpdateBuyButton();
        }
    }

    void Update()
    {
        
    }
}
