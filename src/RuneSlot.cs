/*
 * Shows one rune inventory slot on a button: its icon, short name and rank. Awake caches the
 * required Button, and Init stores a callback, fills the visuals through UpdateData and installs a
 * click event. Repeated UpdateData calls can then change what the same button shows and reports
 * without rebuilding its click handler.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class RuneSlot : MonoBehaviour
{
    public interface IRuneSlot {
        void OnClickedRuneInventorySlot(int index);
    }

    private Button slot;
    private SavedInventorySlot<SavedRune> savedInventorySlot;

    private IRuneSlot callback;

    public Image icon;
    public Text nameText;
    public Text rankText;

    void Awake() {
        // RequireComponent guarantees the Button exists, so this lookup does not return null on an
        // object built with this component.
        slot = GetComponent<Button>();
    }

    /// <summary>
    /// Init must come after Awake, because it uses the cached slot button.
    /// </summary>
    public void Init(SavedInventorySlot<SavedRune> savedInventorySlot, IRuneSlot callback) {
        this.callback = callback;
        UpdateData(savedInventorySlot);

        Button.ButtonClickedEvent onClicked = new Button.ButtonClickedEvent();
        onClicked.AddListener( () => {
            // this.savedInventorySlot is read when clicked, so after UpdateData the click reports
            // the new slot's index without a new Init.
            Debug.Log("setup rune slot onclicked: " + this.savedInventorySlot.index);
            if (this.callback != null) {
                this.callback.OnClickedRuneInventorySlot(this.savedInventorySlot.index);
            }
        });

        slot.onClick.RemoveAllListeners();
        slot.onClick = onClicked;
    }

    public void UpdateData(SavedInventorySlot<SavedRune> savedInventorySlot) {

        this.savedInventorySlot = savedInventorySlot;

        // An empty slot hides all three visuals. An occupied slot is checked again below.
        icon.gameObject.SetActive(savedInventorySlot.HasItem());
        nameText.gameObject.SetActive(savedInventorySlot.HasItem());
        rankText.gameObject.SetActive(savedInventorySlot.HasItem());

        if (savedInventorySlot.HasItem()) {

            SavedRune rune = savedInventorySlot.GetSavedItem();

            GameContants.RUNE_TYPE runeType = GameContants.GetRuneTypeEnum(rune.runeType);

            // A saved item whose type maps to NONE is shown as empty too.
            bool shouldShow = runeType != GameContants.RUNE_TYPE.NONE;

            icon.gameObject.SetActive(shouldShow);
            nameText.gameObject.SetActive(shouldShow);
            rankText.gameObject.SetActive(shouldShow);

            if (shouldShow) {
                RunePrefab runePrefab = RunePrefabManager.Instance.GetRunePrefab(runeType);

                icon.sprite = runePrefab.icon;
                nameText.text = runePrefab.shortName;
                // Rank 0 shows nothing, and rank 3 shows "+3".
                rankText.text = (rune.rank == 0) ? string.Empty : "+" + rune.rank;
            }
        }
    }
}
