/*
 * Declares a saved slot panel component with no members.
 */
using UnityEngine;

public class SavedSlotPanel : MonoBehaviour
{
}
