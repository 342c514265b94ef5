/*
 * Palette icon in the map editor that holds one kind of map entry and shows its sprite. Each Set
 * overload stores its entry and nulls the other five fields, so a reader can test which field is
 * non-null to learn what the icon stands for. Hover and click events pass the icon to the
 * generator's GUI, which reads that field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvavel
{
    [AddComponentMenu("Scripts/Elvavel/Map Editor/GUI_Icon")]
    public class GUI_Icon : MonoBehaviour
    {
        /// <summary>
        /// Picks whether a MapObject passed to Set lands in geometry or in miscellaneous.
        /// </summary>
        public enum TileType { Geometry, Miscellaneous }

        // Hidden --------------------------------------------------
        [HideInInspector]
        public MapObject geometry;
        [HideInInspector]
        public MapObject miscellaneous;
        [HideInInspector]
        public Actor actor;
        [HideInInspector]
        public Item item;
        [HideInInspector]
        public MapPatch patch;
        [HideInInspector]
        public GeneralObject generalObj;
        // ---------------------------------------------------------


        // Set()
        public void Set(MapObject tile, Sprite sprite, TileType tileType)
        {
            // TileType has only these two values, so exactly one of the two MapObject fields
            // receives the tile and the other is cleared.
            if (tileType == TileType.Geometry)
            {
                geometry = tile;
                miscellaneous = null;
            }
            else if (tileType == TileType.Miscellaneous)
            {
                miscellaneous = tile;
                geometry = null;
            }

            // Entries of the other kinds left over from an earlier Set are cleared so they cannot
            // be read by mistake.
            actor = null;
            item = null;
            patch = null;
            generalObj = null;
            // Needs an Image on the same GameObject, and replaces whatever sprite it showed
            // before.
            GetComponent<Image>().sprite = sprite;
        }

        // Set()
        public void Set(Actor actor, Sprite sprite)
        {
            this.actor = actor;
            geometry = null;
            miscellaneous = null;
            item = null;
            patch = null;
            generalObj = null;
            GetComponent<Image>().sprite = sprite;
        }

        // Set()
        public void Set(Item item, Sprite sprite)
        {
            this.item = item;
            geometry = null;
            miscellaneous = null;
            actor = null;
            patch = null;
            generalObj = null;
            GetComponent<Image>().sprite = sprite;
        }

        // Set()
        public void Set(MapPatch patch, Sprite sprite)
        {
            this.patch = patch;
            geometry = null;
            miscellaneous = null;
            actor = null;
            item = null;
            generalObj = null;
            GetComponent<Image>().sprite = sprite;
        }

        // Set()
        public void Set(GeneralObject generalObj, Sprite sprite)
        {
            this.generalObj = generalObj;
            geometry = null;
            miscellaneous = null;
            actor = null;
            item = null;
            patch = null;
            GetComponent<Image>().sprite = sprite;
        }

        // OnHoverEnter()
        public void OnHoverEnter()
        {
            // Relies on the static instance set in ManualMapGenerator.Start, so the generator must
            // have started before any icon event arrives.
            ManualMapGenerator.instance.GUI.OnTileSetHoverEnter(this);
        }

        // OnHoverExit()
        public void OnHoverExit()
        {
            ManualMapGenerator.instance.GUI.OnTileSetHoverExit();
        }

        // OnClick()
        public void OnClick()
        {
            ManualMapGenerator.instance.GUI.OnTileSetClick(this);
        }
    }
}
