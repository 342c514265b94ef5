/*
 * Mirrors the current map's sunlight flag and vision reduction into editor controls and writes
 * edits back to Framework.map, recalculating map lights after every change. Set and the sunlight
 * handler re-sync the controls from the map through UpdateValues, while the visibility handler
 * only writes the parsed number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvavel
{
    [AddComponentMenu("Scripts/Elvavel/Map Editor/GUI_MapDescription")]
    public class GUIMapDescription : MonoBehaviour
    {
        // Public --------------------------------------------------
        public Toggle sunlightToggle;
        public Text visibilityText;
        public Text visibilityInputFieldText;
        public Text visibilityValue;
        // ---------------------------------------------------------


        // Set()
        public void Set()
        {
            UpdateValues();
            Framework.UpdateMapLights();
        }

        // UpdateValues()
        private void UpdateValues()
        {
            sunlightToggle.isOn = Framework.map.providesSunLight;
            // The visibility controls appear only for maps without sunlight, where a vision
            // reduction applies.
            visibilityText.gameObject.SetActive(!sunlightToggle.isOn);
            if (!sunlightToggle.isOn)
                visibilityInputFieldText.text = "" + Framework.map.visionReduction;
        }

        // OnHasSunlightToggle()
        public void OnHasSunlightToggle()
        {
            // Flips the map's stored flag instead of reading the toggle, and UpdateValues then
            // sets the toggle from the map.
            Framework.map.providesSunLight = !Framework.map.providesSunLight;

            UpdateValues();
            Framework.UpdateMapLights();
        }

        // OnVisibilityChange()
        public void OnVisibilityChange()
        {
            int visionRedVal = 0;
            // Text that is not an integer, such as "abc" or an empty string, leaves
            // visionReduction unchanged and skips the light update.
            if (!int.TryParse(visibilityValue.text, out visionRedVal))
                return;
            Framework.map.visionReduction = visionRedVal;

            Framework.UpdateMapLights();
        }
    }
}
