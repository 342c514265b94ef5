/*
 * Shows one rune's icon, name and description plus value, and lets the player equip it through a
 * caller-supplied interface.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneDetailPanel : MonoBehaviour
{
    public Text runeNameText;
    public Image runeImage;
    public Text statText;

    public Button closeButton;
    public Button equipButton;
    public Button sellButton;

    public interface IRuneDetailPanel {
        void OnEquipRune(SavedInventorySlot<SavedRune> fromSlot);
    }

    private SavedInventorySlot<SavedRune> slot;
    private IRuneDetailPanel callback;

    void Start()
    {
    }

    void Update()
    {
        
    }
    

    /// <summary>
    /// SetRuneData shows the panel, looks up the rune prefab through the rune type enum and fills
    /// the texts from it.
    /// </summary>
    public void SetRuneData(SavedInventorySlot<SavedRune> slot, IRuneDetailPanel callback) {

        this.gameObject.SetActive(true);

        this.slot = slot;

        SavedRune rune = slot.savedItem;

        GameContants.RUNE_TYPE runeType = GameContants.GetRuneTypeEnum(rune.runeType);
        RunePrefab runePrefab = RunePrefabManager.Instance.GetRunePrefab(runeType);
        // Init is called before the prefab's icon, name and value are read.
        runePrefab.Init();

        runeImage.sprite = runePrefab.icon;
        runeNameText.text = runePrefab.fullName;
        statText.text = runePrefab.description + "\n" + runePrefab.GetValue();

        equipButton.onClick.RemoveAllListeners();
        // The lambda captures the callback parameter but reads this.slot when clicked, so it
        // reports whichever slot the latest SetRuneData stored. The panel hides itself after
        // reporting.
        equipButton.onClick.AddListener( () => {
            callback.OnEquipRune(this.slot);
            this.gameObject.SetActive(false);
        } );
    }
}
