/*
 * Shows a map tile's name, its sprite, and its whole-number position when modification is allowed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvavel
{
    [AddComponentMenu("Scripts/Elvavel/Map Editor/GUI_TileDescription")]
	public class MMGPanelTileDescription : MonoBehaviour
    {
        // Public --------------------------------------------------
        public Image tileSprite;
        public Text tileName;
        public Text tilePosition;
        // ---------------------------------------------------------


        // Set()
        public void Set(MapObject tile, bool allowModification)
        {
            tileName.text = tile.name;
            // MapObject requires a SpriteRenderer, so this lookup finds one.
            tileSprite.sprite = tile.GetComponent<SpriteRenderer>().sprite;
            // The int casts drop the fraction, so a tile at (3.7, 2.2) shows "(3,2)"; otherwise
            // the position text is blank.
            if (allowModification)
                tilePosition.text = "(" + (int)tile.transform.position.x + ","
                                        + (int)tile.transform.position.y + ")";
            else
                tilePosition.text = string.Empty;
        }
    }
}
