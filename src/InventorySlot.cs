/*
 * Holds the icon Image of one inventory slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour
{
	public Image icon;
}
