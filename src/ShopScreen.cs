/*
 * Shop overlay that refreshes every rune shop item each time it is enabled, and unpauses gameplay
 * when closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : MonoBehaviour {
    public Button closeButton;
    public RuneShopPanel runeShopPanel;

    // Start is called before the first frame update
    void Start() {
        // Closing unpauses gameplay and simply deactivates the screen.
        closeButton.onClick.AddListener(() => {
            GameplayManager.Instance.SetPause(false);
            gameObject.SetActive(false);
        });
    }

    private void OnEnable() {
        Debug.Log("ShopScreen onEnable");
        runeShopPanel.UpdateAllRuneShopItems();
    }
}
