/*
 * Shows a map patch's name and its width and height in input fields that cannot be edited.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvavel
{
    [AddComponentMenu("Scripts/Elvavel/Map Editor/GUI_PatchDescription")]
    public class GUI_PatchDescription : MonoBehaviour
    {
        // Public --------------------------------------------------
        public Text Name;
        public InputField width;
        public InputField height;
        // ---------------------------------------------------------


        // Set()
        public void Set(MapPatch patch, bool allowModification)
        {
            Name.text = patch.name;

            // The size is shown for reference only, whatever allowModification says.
            width.interactable = false;
            height.interactable = false;
            width.text = "" + patch.width;
            height.text = "" + patch.height;
        }
    }
}
