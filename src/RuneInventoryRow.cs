/*
 * Wires one row of rune inventory buttons so that each click reports its row and column to a
 * listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RuneInventoryRow : MonoBehaviour
{
    public interface IRuneInventorySlot {
        void OnClickedRuneInventorySlot(int row, int col);
    }

    public List<Button> runeRows;

    private IRuneInventorySlot runeInventorySlotInterface;
    private int row;
    private int col;

    void Start()
    {
        
    }

    void Update()
    {
        
    }


    public void SetRuneInventorySlotInterface(IRuneInventorySlot runeInventorySlotInterface) {
        this.runeInventorySlotInterface = runeInventorySlotInterface;
    }

    /// <summary>
    /// Init builds a fresh click event for every button in runeRows, in list order, so the column
    /// is the button's index.
    /// </summary>
    public void Init(int row, IRuneInventorySlot runeInventorySlotInterface) {
        this.row = row;
        this.runeInventorySlotInterface = runeInventorySlotInterface;


        for (int i = 0; i != runeRows.Count; i++) {

            // The copy is needed because a lambda capturing the loop variable i would see its
            // final value, runeRows.Count, on every click.
            int slotIndex = i;

            Button.ButtonClickedEvent onClicked = new Button.ButtonClickedEvent();
            onClicked.AddListener( () => {
                Debug.Log("setup rune slot onclicked: " + slotIndex);
                // This tests the Init parameter, not the field, so a later
                // SetRuneInventorySlotInterface does not change what these buttons call. this.row
                // is read at click time.
                if (runeInventorySlotInterface != null) {
                    runeInventorySlotInterface.OnClickedRuneInventorySlot(this.row, slotIndex);
                }
            });

            Button button = runeRows[i];
            button.onClick.RemoveAllListeners();
            button.onClick = onClicked;
        }
    }
}
