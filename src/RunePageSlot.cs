/*
 * Needs a Button and declares the tier-and-slot click interface.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class RunePageSlot : MonoBehaviour
{
    public interface IRunePageSlot {
        void OnClickedRunePageSlot(int tier, int slotIndex);
    }
}
