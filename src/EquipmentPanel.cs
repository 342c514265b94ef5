/*
 * Holds Image references for equipped item icons and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipmentPanel : MonoBehaviour {
    public Image equipedWeaponIcon;
    public Image equipedArmorIcon;
    public Image equipedXXXIcon;
}
