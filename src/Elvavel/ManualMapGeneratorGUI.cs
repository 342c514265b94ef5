/*
 * Runs the map editor's on-screen controls: an icon grid for one object set at a time, a hover
 * marker over the map, and mouse handlers that paint, select or delete map contents through
 * Framework. Picking a set rebuilds the grid with CreateGUITileSet, and clicking an icon makes it
 * the active one. OnWorldClick, OnWorldDragDown and OnWorldDragEnd then apply onClickBehaviour to
 * the cell under the cursor, branching on iconSetDisplayType. A Select drag marks a rectangle
 * whose bounds OnSavePatchButtonPress turns into a saved map patch, and a chosen patch icon spawns
 * a preview that Update keeps under the cursor. Awake needs a ManualMapGenerator on the same
 * GameObject, and Init creates the marker copy that later calls move.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvavel
{
    /// <summary>
    /// Fields are wired in the Inspector. Most public On... methods are entry points that this
    /// class never calls itself; OnSinglePaintClick is the exception.
    /// </summary>
    [AddComponentMenu("Scripts/Elvavel/Map Editor/GUI_MapGenerator")]
    public class ManualMapGeneratorGUI : MonoBehaviour
    {
        public Text mapName;

        /// <summary>
        /// Parent of the icon clones made by CreateGUITileSet; tileSetViewPortContent is resized
        /// separately to fit them.
        /// </summary>
        public GameObject guiTileSetContent;

        public MMGPanelTileDescription guiTileDescription;
        public GUIMapDescription guiMapDescription;
        public GUI_PatchDescription guiPatchDescription;

        /// <summary>
        /// After Init this refers to a scene copy rather than the assigned object. It serves as the
        /// hover and selection marker, and it is the template cloned once per cell of a Select
        /// rectangle.
        /// </summary>
        public SpriteRenderer selectSprite;
        /// <summary>
        /// Root that collects the per-cell marker clones of a Select drag; selectedPatch is its
        /// live instance and is null when no rectangle is shown.
        /// </summary>
        public GameObject selectedPatchPrefab;
        private GameObject selectedPatch;
        /// <summary>
        /// Column range of the last Select rectangle, with the minimum in x and the maximum in y;
        /// patchY holds the row range the same way. OnSavePatchButtonPress reads both.
        /// </summary>
        private Vector2 patchX;
        private Vector2 patchY;

        public Button savePatchButton;

        /// <summary>
        /// Set only by Select-mode clicks and read through GetSelectedObject.
        /// </summary>
        private GameObject SelectedObject { get; set; }
        /// <summary>
        /// Preview of the chosen map patch, which Update moves to the hovered cell; DestroyMapPatch
        /// removes it.
        /// </summary>
        private GameObject instantiatedMapPatch;


        public InputField patchNameField;
        public InputField mapNameField;

        /// <summary>
        /// Passed to Framework.CreateMapPatch as the four ignore flags; visible only while a
        /// selection rectangle exists.
        /// </summary>
        public Toggle toggleIgnoreGeo;
        public Toggle toggleIgnoreMis;
        public Toggle toggleIgnoreActors;
        public Toggle toggleIgnoreItems;

        public RectTransform tileSetViewPortContent;

        /// <summary>
        /// togglePaintButton is switched on whenever the mode is forced to Paint; the parent of
        /// togglePaintBehaviour is the group holding the Single/Fill choice.
        /// </summary>
        public Toggle togglePaintButton;
        public Toggle togglePaintBehaviour;

        public Text textTileSetType;
        public Text textHoveredPosition;

        public enum OnClickBehaviour
        {
            Paint,
            Select,
            Delete
        }
        /// <summary>
        /// Read by every world click and drag handler to choose between placing, selecting and
        /// removing.
        /// </summary>
        public OnClickBehaviour onClickBehaviour;

        public enum PaintBehaviour
        {
            Single,
            Fill
        }
        /// <summary>
        /// Fill only takes effect in PlaceGeometry, which is reached only while the geometry set is
        /// shown.
        /// </summary>
        private PaintBehaviour paintBehaviour = PaintBehaviour.Single;

        /// <summary>
        /// Each value picks one list on the generator; TeleportSet shows GeneralObjectSet.
        /// </summary>
        public enum IconSetDisplayType
        {
            TileSet,
            MiscellaneousTileSet,
            ActorSet,
            ItemSet,
            PatchSet,
            TeleportSet,
        }
        public IconSetDisplayType iconSetDisplayType = IconSetDisplayType.TileSet;

        /// <summary>
        /// Template cloned once per grid slot. iconSet keeps the clones in grid order, so slot i
        /// shows entry i of the current generator list.
        /// </summary>
        public GUI_Icon guiIcon;
        private List<GUI_Icon> iconSet = new List<GUI_Icon>();

        private ManualMapGenerator generator;

        /// <summary>
        /// The last clicked icon. Paint handlers read whichever of its fields matches the current
        /// set; it is null until the first icon click.
        /// </summary>
        private GUI_Icon activeGUIicon;
        /// <summary>
        /// Last cell handled by a world click or drag; OnWorldDragDown skips while the cursor stays
        /// in it, so each cell is applied once per visit. lastHoveredMapNodePosition plays the same
        /// role for Update.
        /// </summary>
        private Vector2 lastSelectedMapNodePosition;
        private Vector2 lastHoveredMapNodePosition;

        /// <summary>
        /// Anchor corner of a Select rectangle, set on each world click and read on drag end.
        /// </summary>
        private Vector2 lastClickPosition;

        /// <summary>
        /// Starts with only the map description visible; the patch-save controls stay hidden until
        /// a rectangle is selected.
        /// </summary>
        void Awake()
        {
            generator = gameObject.GetComponent<ManualMapGenerator>();
            mapName.text = "Map: " + generator.mapName;
            mapNameField.text = generator.mapName;
            guiTileDescription.gameObject.SetActive(false);
            guiMapDescription.gameObject.SetActive(true);
            guiPatchDescription.gameObject.SetActive(false);
            savePatchButton.gameObject.SetActive(false);
            patchNameField.gameObject.SetActive(false);

            HideIgnoreMapPatchFlags();
        }

        /// <summary>
        /// Always unchecks all four toggles before setting their visibility, so the default call
        /// hides them and a call with true shows them unchecked.
        /// </summary>
        void HideIgnoreMapPatchFlags(bool state = false)
        {
            toggleIgnoreGeo.isOn = false;
            toggleIgnoreMis.isOn = false;
            toggleIgnoreActors.isOn = false;
            toggleIgnoreItems.isOn = false;

            toggleIgnoreGeo.gameObject.SetActive(state);
            toggleIgnoreMis.gameObject.SetActive(state);
            toggleIgnoreActors.gameObject.SetActive(state);
            toggleIgnoreItems.gameObject.SetActive(state);
        }

        /// <summary>
        /// Each call clones from whatever selectSprite currently refers to and then points the
        /// field at the new copy.
        /// </summary>
        public void Init()
        {
            guiMapDescription.Set();

            // The copy is placed at the origin and then hidden until Update finds the cursor over
            // a cell.
            GameObject selectSpriteInstance = (GameObject)Instantiate(selectSprite.gameObject, Vector2.zero, Quaternion.identity);
            selectSprite = selectSpriteInstance.GetComponent<SpriteRenderer>();
            selectSprite.transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns early when the cursor is off the map or still in the same cell, so the marker
        /// and label change only when the cell does. Leaving the map clears the label but leaves
        /// the marker where it was.
        /// </summary>
        void Update()
        {
            Vector2 hoverPos = Vector2.zero;
            // The bool result decides whether the cursor counts as over the map; hoverPos receives
            // the cell position.
            bool mouseHover = Utilities.MousePosition(ref hoverPos, ManualMapGenerator.instance.mapWidth, ManualMapGenerator.instance.mapHeight);

            if(!mouseHover)
                textHoveredPosition.text = string.Empty;

            if (!mouseHover || hoverPos == lastHoveredMapNodePosition)
                return;

            lastHoveredMapNodePosition = hoverPos;

            selectSprite.transform.gameObject.SetActive(true);
            selectSprite.transform.position = hoverPos;
            // The int casts truncate; a cell at (3, 7) shows "x: 3 y: 7".
            textHoveredPosition.text = "x: " + (int)hoverPos.x + " y: " + (int)hoverPos.y;

            if(instantiatedMapPatch != null)
            {
                // The patch preview follows x and y but keeps a fixed z of -0.1.
                instantiatedMapPatch.transform.position = new Vector3(hoverPos.x, hoverPos.y, -0.1f);
            }
        }

        /// <summary>
        /// A disabled MonoBehaviour receives no Update calls, so ManualMapGeneratorInput's
        /// per-frame handling pauses while the name is typed. OnMapPatchNameEnd must also run, or
        /// that component stays off.
        /// </summary>
        public void OnMapPatchNameStart()
        {
            GetComponent<ManualMapGeneratorInput>().enabled = false;
        }

        public void OnMapPatchNameEnd()
        {
            GetComponent<ManualMapGeneratorInput>().enabled = true;
        }

        /// <summary>
        /// Hides the marker and both description panels before saving. The file name comes from
        /// mapNameField, which Awake filled from generator.mapName but the user may have edited.
        /// </summary>
        public void OnSaveButtonPress()
        {
            selectSprite.transform.gameObject.SetActive(false);
            guiTileDescription.gameObject.SetActive(false);
            guiPatchDescription.gameObject.SetActive(false);
            ManualMapGenerator.instance.SaveMap(mapNameField.text);
        }

        /// <summary>
        /// The save button is shown only by OnWorldDragEnd, so patchX and patchY normally hold that
        /// drag's rectangle. An empty name only logs and returns.
        /// </summary>
        public void OnSavePatchButtonPress()
        {
            if(patchNameField.text == string.Empty)
            {
                Debug.Log("You must give the Map Patch a name!");
                return;
            }

            // For a rectangle spanning columns 3..5 and rows 2..4, this passes 3, 5, 2, 4.
            MapPatch pattern = Framework.CreateMapPatch(patchNameField.text, (int)patchX.x, (int)patchX.y, (int)patchY.x, (int)patchY.y, toggleIgnoreGeo.isOn, toggleIgnoreMis.isOn, toggleIgnoreActors.isOn, toggleIgnoreItems.isOn);
            ManualMapGenerator.instance.SaveMapPatch(pattern);
            // Once saved, the created MapPatch object is destroyed here.
            Destroy(pattern.gameObject);

            DestroyPatchVisualizer();

            // The generator's patch list is refreshed before the grid rebuild, so CreateGUITileSet
            // counts the new patch and gives it a slot.
            generator.UpdateMapPatchSet();

            CreateGUITileSet();
        }

        /// <summary>
        /// Patch icons fill guiPatchDescription, and every other set fills guiTileDescription
        /// through a MapObject. Hovering passes false as the second argument, while Select clicks
        /// pass true.
        /// </summary>
        public void OnTileSetHoverEnter(GUI_Icon guiIcon)
        {
            if(iconSetDisplayType == IconSetDisplayType.TileSet)
            {
                guiTileDescription.Set(guiIcon.geometry, false);
                guiTileDescription.gameObject.SetActive(true);
            }
            if(iconSetDisplayType == IconSetDisplayType.MiscellaneousTileSet)
            {
                guiTileDescription.Set(guiIcon.miscellaneous, false);
                guiTileDescription.gameObject.SetActive(true);
            }
            if(iconSetDisplayType == IconSetDisplayType.ActorSet)
            {
                guiTileDescription.Set(guiIcon.actor.GetMapObject(), false);
                guiTileDescription.gameObject.SetActive(true);
            }
            if(iconSetDisplayType == IconSetDisplayType.ItemSet)
            {
                guiTileDescription.Set(guiIcon.item.GetMapObject(), false);
                guiTileDescription.gameObject.SetActive(true);
            }
            if(iconSetDisplayType == IconSetDisplayType.PatchSet)
            {
                guiPatchDescription.Set(guiIcon.patch, false);
                guiPatchDescription.gameObject.SetActive(true);
            }
            if(iconSetDisplayType == IconSetDisplayType.TeleportSet)
            {
                guiTileDescription.Set(guiIcon.generalObj.GetMapObject(), false);
                guiTileDescription.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hides only the panel that matches the current set.
        /// </summary>
        public void OnTileSetHoverExit()
        {
            if(iconSetDisplayType == IconSetDisplayType.PatchSet)
                guiPatchDescription.gameObject.SetActive(false);
            else
                guiTileDescription.gameObject.SetActive(false);
        }

        /// <summary>
        /// Paint shows the Single/Fill group and resets it to Single only for the geometry set; for
        /// other sets, Paint leaves the group as it was. Select and Delete hide the group, and
        /// Delete also resets to Single, so Fill does not carry over into later painting.
        /// </summary>
        private void SetOnClickBehaviour(OnClickBehaviour behaviour)
        {
            onClickBehaviour = behaviour;

            if(behaviour == OnClickBehaviour.Paint && iconSetDisplayType == IconSetDisplayType.TileSet)
            {
                togglePaintBehaviour.transform.parent.gameObject.SetActive(true);
                togglePaintButton.isOn = true;
                OnSinglePaintClick();
            }

            if(behaviour == OnClickBehaviour.Select)
            {
                togglePaintBehaviour.transform.parent.gameObject.SetActive(false);
            }

            if(behaviour == OnClickBehaviour.Delete)
            {
                togglePaintBehaviour.transform.parent.gameObject.SetActive(false);
                OnSinglePaintClick();
            }
        }

        /// <summary>
        /// Any icon click forces Paint mode and hides the marker. A patch icon replaces the preview
        /// with a newly loaded patch found by name; any other icon drops the preview.
        /// </summary>
        public void OnTileSetClick(GUI_Icon guiIcon)
        {
            SetOnClickBehaviour(OnClickBehaviour.Paint);
            togglePaintButton.isOn = true;

            selectSprite.transform.gameObject.SetActive(false);

            activeGUIicon = guiIcon;

            if (iconSetDisplayType == IconSetDisplayType.PatchSet)
            {
                DestroyMapPatch();
                instantiatedMapPatch = Framework.LoadMapPatch(guiIcon.patch.name).gameObject;
            }
            else
                DestroyMapPatch();
        }

        /// <summary>
        /// Also turns togglePaintBehaviour on to keep the UI in step, and drops any patch preview.
        /// </summary>
        public void OnSinglePaintClick()
        {
            paintBehaviour = PaintBehaviour.Single;
            togglePaintBehaviour.isOn = true;
            DestroyMapPatch();
        }

        public void OnFillPaintClick()
        {
            paintBehaviour = PaintBehaviour.Fill;
            DestroyMapPatch();
        }

        public void OnPaintBehaviourClick()
        {
            SetOnClickBehaviour(OnClickBehaviour.Paint);
            guiTileDescription.gameObject.SetActive(false);
            selectSprite.transform.gameObject.SetActive(false);
        }

        public void OnSelectBehaviourClick()
        {
            SetOnClickBehaviour(OnClickBehaviour.Select);
            selectSprite.transform.gameObject.SetActive(false);
            DestroyMapPatch();
        }

        public void OnDeleteBehaviourClick()
        {
            SetOnClickBehaviour(OnClickBehaviour.Delete);
            selectSprite.transform.gameObject.SetActive(false);
            DestroyMapPatch();
        }

        /// <summary>
        /// Sets onClickBehaviour directly rather than through SetOnClickBehaviour, so the chosen
        /// Single or Fill survives set changes. Rebuilding the grid also destroys any patch
        /// preview.
        /// </summary>
        public void OnIconSetChangeToTile()
        {
            iconSetDisplayType = IconSetDisplayType.TileSet;
            togglePaintButton.isOn = true;
            onClickBehaviour = OnClickBehaviour.Paint;
            togglePaintBehaviour.transform.parent.gameObject.SetActive(true);
            CreateGUITileSet();
        }

        public void OnIconSetChangeToMiscellaneous()
        {
            iconSetDisplayType = IconSetDisplayType.MiscellaneousTileSet;
            togglePaintButton.isOn = true;
            onClickBehaviour = OnClickBehaviour.Paint;
            // The other sets hide the Single/Fill group because Fill is used only for geometry;
            // otherwise they mirror OnIconSetChangeToTile.
            togglePaintBehaviour.transform.parent.gameObject.SetActive(false);
            CreateGUITileSet();
        }

        public void OnIconSetChangeToActor()
        {
            iconSetDisplayType = IconSetDisplayType.ActorSet;
            togglePaintButton.isOn = true;
            onClickBehaviour = OnClickBehaviour.Paint;
            togglePaintBehaviour.transform.parent.gameObject.SetActive(false);
            CreateGUITileSet();
        }

        public void OnIconSetChangeToItem()
        {
            iconSetDisplayType = IconSetDisplayType.ItemSet;
            togglePaintButton.isOn = true;
            onClickBehaviour = OnClickBehaviour.Paint;
            togglePaintBehaviour.transform.parent.gameObject.SetActive(false);
            CreateGUITileSet();
        }

        public void OnIconSetChangeToPatch()
        {
            iconSetDisplayType = IconSetDisplayType.PatchSet;
            togglePaintButton.isOn = true;
            onClickBehaviour = OnClickBehaviour.Paint;
            togglePaintBehaviour.transform.parent.gameObject.SetActive(false);
            CreateGUITileSet();
        }

        public void OnIconSetChangeToTeleport()
        {
            iconSetDisplayType = IconSetDisplayType.TeleportSet;
            togglePaintButton.isOn = true;
            onClickBehaviour = OnClickBehaviour.Paint;
            togglePaintBehaviour.transform.parent.gameObject.SetActive(false);
            CreateGUITileSet();
        }

        /// <summary>
        /// Reuses the slots built by CreateGUITileSet: it hides all of them, then shows and binds
        /// the first set.Count. iconSet must hold at least that many slots, or indexing throws
        /// ArgumentOutOfRangeException, so a list that grows needs CreateGUITileSet first.
        /// </summary>
        public void UpdateGUITileSet()
        {
            guiTileDescription.gameObject.SetActive(false);
            guiPatchDescription.gameObject.SetActive(false);

            if (iconSetDisplayType == IconSetDisplayType.TileSet)
            {
                textTileSetType.text = "Tileset: Geometry";
                List<MapObject> set = generator.TileSet;

                //Reset icons
                for (int i = 0; i < iconSet.Count; i++)
                    iconSet[i].gameObject.SetActive(false);
                
                //Populate icons
                for (int i = 0; i < set.Count; i++)
                {
                    iconSet[i].gameObject.SetActive(true);
                    // The icon's picture comes from the entry's own SpriteRenderer, so every entry
                    // needs one.
                    iconSet[i].Set(set[i], set[i].GetComponent<SpriteRenderer>().sprite, GUI_Icon.TileType.Geometry);
                }
            }

            if (iconSetDisplayType == IconSetDisplayType.MiscellaneousTileSet)
            {
                textTileSetType.text = "Tileset: Miscellaneous";
                List<MapObject> set = generator.MiscellaneousTileSet;

                //Reset icons
                for (int i = 0; i < iconSet.Count; i++)
                    iconSet[i].gameObject.SetActive(false);

                //Populate icons
                for (int i = 0; i < set.Count; i++)
                {
                    iconSet[i].gameObject.SetActive(true);
                    iconSet[i].Set(set[i], set[i].GetComponent<SpriteRenderer>().sprite, GUI_Icon.TileType.Miscellaneous);
                }
            }
            
            if (iconSetDisplayType == IconSetDisplayType.ActorSet)
            {
                textTileSetType.text = "Tileset: Actors";
                List<Actor> set = generator.ActorSet;

                //Reset icons
                for (int i = 0; i < iconSet.Count; i++)
                    iconSet[i].gameObject.SetActive(false);
                
                //Populate icons
                for (int i = 0; i < set.Count; i++)
                {
                    iconSet[i].gameObject.SetActive(true);
                    iconSet[i].Set(set[i], set[i].GetComponent<SpriteRenderer>().sprite);
                }
            }

            if (iconSetDisplayType == IconSetDisplayType.ItemSet)
            {
                textTileSetType.text = "Tileset: Items";
                List<Item> set = generator.ItemSet;

                //Reset icons
                for (int i = 0; i < iconSet.Count; i++)
                    iconSet[i].gameObject.SetActive(false);
                
                //Populate icons
                for (int i = 0; i < set.Count; i++)
                {
                    iconSet[i].gameObject.SetActive(true);
                    iconSet[i].Set(set[i], set[i].GetComponent<SpriteRenderer>().sprite);
                }
            }

            if (iconSetDisplayType == IconSetDisplayType.PatchSet)
            {
                textTileSetType.text = "Tileset: Map Patches";
                List<MapPatch> set = generator.MapPatchSet;

                //Reset icons
                for (int i = 0; i < iconSet.Count; i++)
                    iconSet[i].gameObject.SetActive(false);
                
                //Populate icons
                for (int i = 0; i < set.Count; i++)
                {
                    iconSet[i].gameObject.SetActive(true);
                    // Patches carry no sprite. The cast gives null the Sprite type so that
                    // overload resolution picks a Set that takes a Sprite.
                    iconSet[i].Set(set[i], (Sprite)null);
                }
            }

            if (iconSetDisplayType == IconSetDisplayType.TeleportSet)
            {
                textTileSetType.text = "Tileset: General Objects";
                List<GeneralObject> set = generator.GeneralObjectSet;

                //Reset icons
                for (int i = 0; i < iconSet.Count; i++)
                    iconSet[i].gameObject.SetActive(false);

                //Populate icons
                for (int i = 0; i < set.Count; i++)
                {
                    iconSet[i].gameObject.SetActive(true);
                    // General objects get their sprite through their MapObject rather than from
                    // their own component.
                    iconSet[i].Set(set[i], set[i].GetMapObject().GetComponent<SpriteRenderer>().sprite);
                }
            }
        }

        /// <summary>
        /// Destroys and rebuilds every slot. Destroy only takes effect at the end of the frame, but
        /// the list is cleared at once, so the new slots never mix with the old ones.
        /// </summary>
        public void CreateGUITileSet()
        {
            //Clear GUI TileSet
            for (int i = 0; i < iconSet.Count; i++)
                Destroy(iconSet[i].gameObject);
            iconSet.Clear();
            // A patch preview goes with the icon it came from.
            DestroyMapPatch();

            // Left at 0 if no case matches, which gives an empty grid.
            int count = 0;
            switch(iconSetDisplayType)
            {
                case IconSetDisplayType.TileSet:
                    count = generator.TileSet.Count;
                    break;
                case IconSetDisplayType.MiscellaneousTileSet:
                    count = generator.MiscellaneousTileSet.Count;
                    break;
                case IconSetDisplayType.ActorSet:
                    count = generator.ActorSet.Count;
                    break;
                case IconSetDisplayType.ItemSet:
                    count = generator.ItemSet.Count;
                    break;
                case IconSetDisplayType.PatchSet:
                    count = generator.MapPatchSet.Count;
                    break;
                case IconSetDisplayType.TeleportSet:
                    count = generator.GeneralObjectSet.Count;
                    break;
            }

            int xOffset = 60;
            int yOffset = 20;

            // Four icons per row, 85 units per row: 10 icons give ceil(2.5) = 3 rows, a content
            // height of 255.
            int contentHeight = (int)Mathf.Ceil(((float)count) / 4) * 85;
            tileSetViewPortContent.sizeDelta = new Vector2(0, contentHeight);

            for (int i = 0; i < count; ++i)
            {
                // The columns sit at x 60, 145, 230 and 315. yOffset drops by 85 at the start of
                // each row, so rows sit at y -65, -150, -235 and so on.
                int xPos = xOffset + 85 * (i % 4);
                if (i % 4 == 0)
                    yOffset -= 85;
                
                GameObject go = (GameObject)Instantiate(guiIcon.gameObject, new Vector3(xPos, yOffset, 0), Quaternion.identity);
                // With worldPositionStays false, the position given to Instantiate becomes the
                // local position under the content parent.
                go.transform.SetParent(guiTileSetContent.transform, false);
                GUI_Icon instIcon = go.GetComponent<GUI_Icon>();
                iconSet.Add(instIcon);
            }

            // Binds the fresh slots to the current list.
            UpdateGUITileSet();
        }

        /// <summary>
        /// Removes the selection rectangle and its save controls, and resets the ignore toggles to
        /// unchecked and hidden.
        /// </summary>
        private void DestroyPatchVisualizer()
        {
            if(selectedPatch != null)
            {
                Destroy(selectedPatch);
                selectedPatch = null;
            }

            savePatchButton.gameObject.SetActive(false);
            patchNameField.gameObject.SetActive(false);

            HideIgnoreMapPatchFlags();
        }

        /// <summary>
        /// Safe to call repeatedly; it only acts while a preview exists.
        /// </summary>
        private void DestroyMapPatch()
        {
            if(instantiatedMapPatch != null)
            {
                Destroy(instantiatedMapPatch);
                instantiatedMapPatch = null;
            }
        }

        /// <summary>
        /// Relights after a press ends. Drag painting of miscellaneous objects and actors does not
        /// relight on its own.
        /// </summary>
        public void OnClickUp()
        {
            Framework.UpdateMapLights();
        }

        /// <summary>
        /// Acts only in Select mode, and only if the button is released over the map. The press
        /// cell recorded by OnWorldClick and the release cell are the rectangle's opposite corners.
        /// </summary>
        public void OnWorldDragEnd()
        {
            if(onClickBehaviour == OnClickBehaviour.Select)
            {
                Vector2 mousePos = Vector2.zero;
                bool mouseHover = Utilities.MousePosition(ref mousePos, ManualMapGenerator.instance.mapWidth, ManualMapGenerator.instance.mapHeight);

                if(!mouseHover)
                    return;

                DestroyPatchVisualizer();

                selectedPatch = (GameObject)Instantiate(selectedPatchPrefab, Vector2.zero, Quaternion.identity);

                // Min and max accept a drag in any direction: a press at (5, 2) and a release at
                // (3, 4) give columns 3..5 and rows 2..4.
                int x = (int)Mathf.Min(mousePos.x, lastClickPosition.x);
                int xMax = (int)Mathf.Max(mousePos.x, lastClickPosition.x);
                int y = (int)Mathf.Min(mousePos.y, lastClickPosition.y);
                int yMax = (int)Mathf.Max(mousePos.y, lastClickPosition.y);

                patchX.x = x;
                patchX.y = xMax;
                patchY.x = y;
                patchY.y = yMax;

				// Both bounds are inclusive, so that example makes 3 × 3 = 9 marker clones, and a
				// click without movement makes one.
				for (int i = 0; i <= yMax - y; i++)
				{
					for (int j = 0; j <= xMax - x; j++)
					{
						// Each clone copies the marker and sits at a whole-cell position under
						// selectedPatch, so destroying selectedPatch removes them all.
						GameObject slection = (GameObject)Instantiate(selectSprite.gameObject, new Vector2(x + j, y + i), Quaternion.identity);
						slection.transform.SetParent(selectedPatch.transform);
					}
				}

                savePatchButton.gameObject.SetActive(true);
                patchNameField.gameObject.SetActive(true);

                HideIgnoreMapPatchFlags(true);
            }
        }

        /// <summary>
        /// Any click on the map first discards the selection rectangle, so a patch must be saved
        /// before the map is clicked again. The click cell then becomes both the drag dedup cell
        /// and the rectangle anchor.
        /// </summary>
        public void OnWorldClick()
        {
            Vector2 mousePos = Vector2.zero;
            bool mouseHover = Utilities.MousePosition(ref mousePos, ManualMapGenerator.instance.mapWidth, ManualMapGenerator.instance.mapHeight);

            if (!mouseHover)
                return;

            DestroyPatchVisualizer();

            lastSelectedMapNodePosition = mousePos;
            lastClickPosition = mousePos;

            if (onClickBehaviour == OnClickBehaviour.Paint)
            {
                // The positions are already recorded, so a click without an active icon still sets
                // the anchor for a later drag.
                if (activeGUIicon == null)
                    return;

                if (iconSetDisplayType == IconSetDisplayType.TileSet)
                {
                    PlaceGeometry(activeGUIicon.geometry.gameObject, (int)mousePos.x, (int)mousePos.y);
                }
                if(iconSetDisplayType == IconSetDisplayType.MiscellaneousTileSet)
                {
                    Framework.CreateMapObject(MapObject.ObjectType.Miscellaneous, activeGUIicon.miscellaneous.name, (int)mousePos.x, (int)mousePos.y);
                    Framework.UpdateMapLights();
                }
                if(iconSetDisplayType == IconSetDisplayType.ActorSet)
                {
                    Framework.CreateMapObject(MapObject.ObjectType.Actor, activeGUIicon.actor.name, (int)mousePos.x, (int)mousePos.y);
                    Framework.UpdateMapLights();
                }
                if(iconSetDisplayType == IconSetDisplayType.ItemSet)
                {
                    Framework.CreateMapObject(MapObject.ObjectType.Item, activeGUIicon.item.name, (int)mousePos.x, (int)mousePos.y);
                    Framework.UpdateMapLights();
                }
                if(iconSetDisplayType == IconSetDisplayType.PatchSet)
                {
                    // The loaded MapPatch is needed only for ApplyMapPatch at the clicked cell and
                    // is destroyed right after.
                    MapPatch patch = Framework.LoadMapPatch(activeGUIicon.patch.name);
                    Framework.ApplyMapPatch(patch, (int)mousePos.x, (int)mousePos.y);
                    Destroy(patch.gameObject);
                    Framework.UpdateMapLights();
                }
                if (iconSetDisplayType == IconSetDisplayType.TeleportSet)
                {
                    Framework.CreateMapObject(MapObject.ObjectType.GeneralObject, activeGUIicon.generalObj.name, (int)mousePos.x, (int)mousePos.y);
                    Framework.UpdateMapLights();
                }
            }

            // The patch set has no Select branch, so clicks there do nothing beyond discarding the
            // rectangle. Geometry is read without a null check; the other sets check for null
            // first.
            if(onClickBehaviour == OnClickBehaviour.Select)
            {
                if (iconSetDisplayType == IconSetDisplayType.TileSet)
                {
                    // This relies on every node holding geometry.
                    SelectedObject = Framework.map.GetNodeAt((int)mousePos.x, (int)mousePos.y).geometry.gameObject;
                    selectSprite.transform.position = GetSelectedObject<MapObject>().transform.position;
                    selectSprite.transform.gameObject.SetActive(true);
                    guiTileDescription.Set(GetSelectedObject<MapObject>(), true);
                    guiTileDescription.gameObject.SetActive(true);
                }
                if(iconSetDisplayType == IconSetDisplayType.MiscellaneousTileSet)
                {
                    MapObject mis = Framework.map.GetNodeAt((int)mousePos.x, (int)mousePos.y).miscellaneous;
                    if(mis != null)
                    {
                        SelectedObject = mis.gameObject;
                        selectSprite.transform.position = GetSelectedObject<MapObject>().transform.position;
                        selectSprite.transform.gameObject.SetActive(true);
                        guiTileDescription.Set(GetSelectedObject<MapObject>(), true);
                        guiTileDescription.gameObject.SetActive(true);
                    }
                }
                if(iconSetDisplayType == IconSetDisplayType.ActorSet)
                {
                    Actor act = Framework.map.GetActorAt((int)mousePos.x, (int)mousePos.y);
                    if(act != null)
                    {
                        SelectedObject = act.gameObject;
                        selectSprite.transform.position = GetSelectedObject<Actor>().transform.position;
                        selectSprite.transform.gameObject.SetActive(true);
                        guiTileDescription.Set(GetSelectedObject<Actor>().GetMapObject(), true);
                        guiTileDescription.gameObject.SetActive(true);
                    }
                }
                if(iconSetDisplayType == IconSetDisplayType.ItemSet)
                {
                    Item itm = Framework.map.GetItemAt((int)mousePos.x, (int)mousePos.y);
                    if(itm != null)
                    {
                        SelectedObject = itm.gameObject;
                        selectSprite.transform.position = GetSelectedObject<Item>().transform.position;
                        selectSprite.transform.gameObject.SetActive(true);
                        guiTileDescription.Set(GetSelectedObject<Item>().GetMapObject(), true);
                        guiTileDescription.gameObject.SetActive(true);
                    }
                }
                if(iconSetDisplayType == IconSetDisplayType.TeleportSet)
                {
                    GeneralObject gob = Framework.map.GetNodeAt((int)mousePos.x, (int)mousePos.y).generalObj;
                    if(gob != null)
                    {
                        SelectedObject = gob.gameObject;
                        selectSprite.transform.position = GetSelectedObject<GeneralObject>().transform.position;
                        selectSprite.transform.gameObject.SetActive(true);
                        guiTileDescription.Set(GetSelectedObject<GeneralObject>().GetMapObject(), true);
                        guiTileDescription.gameObject.SetActive(true);
                    }
                }
            }

            // Deleting geometry writes defaultTile over the cell instead of emptying it, so the
            // cell keeps a tile. The patch set has no Delete branch.
            if(onClickBehaviour == OnClickBehaviour.Delete)
            {
                if(iconSetDisplayType == IconSetDisplayType.TileSet)
                {
                    Framework.CreateMapObject(MapObject.ObjectType.Geometry, ManualMapGenerator.instance.defaultTile.name, (int)mousePos.x, (int)mousePos.y);
                    Framework.UpdateMapLights();
                }

                if(iconSetDisplayType == IconSetDisplayType.MiscellaneousTileSet)
                {
                    MapObject mis = Framework.map.GetNodeAt((int)mousePos.x, (int)mousePos.y).miscellaneous;
                    if(mis != null)
                        Framework.DestroyMapObject(mis);
                }

                if(iconSetDisplayType == IconSetDisplayType.ActorSet)
                {
                    Actor act = Framework.map.GetActorAt((int)mousePos.x, (int)mousePos.y);
                    if(act != null)
                    {
                        Framework.DestroyMapObject(act.GetMapObject());
                        Framework.UpdateMapLights();
                    }
                }

                if(iconSetDisplayType == IconSetDisplayType.ItemSet)
                {
                    Item itm = Framework.map.GetNodeAt((int)mousePos.x, (int)mousePos.y).GetItem();
                    if(itm != null)
                    {
                        Framework.DestroyMapObject(itm.GetMapObject());
                        Framework.UpdateMapLights();
                    }
                }

                if(iconSetDisplayType == IconSetDisplayType.TeleportSet)
                {
                    GeneralObject gob = Framework.map.GetNodeAt((int)mousePos.x, (int)mousePos.y).generalObj;
                    if(gob != null)
                    {
                        Framework.DestroyMapObject(gob.GetMapObject());
                        Framework.UpdateMapLights();
                    }
                }
            }
        }

        /// <summary>
        /// Handles each drag step into a new cell. Select drags do nothing here because
        /// OnWorldDragEnd handles them.
        /// </summary>
        public void OnWorldDragDown()
        {
            // Only painting needs an icon; deleting works without one.
            if (activeGUIicon == null && onClickBehaviour == OnClickBehaviour.Paint)
                return;

            Vector2 mousePos = Vector2.zero;
            bool mouseHover = Utilities.MousePosition(ref mousePos, ManualMapGenerator.instance.mapWidth, ManualMapGenerator.instance.mapHeight);

            // Shares lastSelectedMapNodePosition with OnWorldClick, so the pressed cell is not
            // processed again on the first drag step.
            if (!mouseHover || mousePos == lastSelectedMapNodePosition)
                return;

            lastSelectedMapNodePosition = mousePos;

            // Drag painting covers only geometry, miscellaneous objects and actors. Items, patches
            // and general objects are placed by clicks alone, and the miscellaneous and actor
            // branches do not relight.
            if (onClickBehaviour == OnClickBehaviour.Paint)
            {
                if (iconSetDisplayType == IconSetDisplayType.TileSet)
                {
                    PlaceGeometry(activeGUIicon.geometry.gameObject, (int)mousePos.x, (int)mousePos.y);
                }
                if (iconSetDisplayType == IconSetDisplayType.MiscellaneousTileSet)
                {
                    Framework.CreateMapObject(MapObject.ObjectType.Miscellaneous, activeGUIicon.miscellaneous.name, (int)mousePos.x, (int)mousePos.y);
                }
                if (iconSetDisplayType == IconSetDisplayType.ActorSet)
                {
                    Framework.CreateMapObject(MapObject.ObjectType.Actor, activeGUIicon.actor.name, (int)mousePos.x, (int)mousePos.y);
                }
            }

            if(onClickBehaviour == OnClickBehaviour.Delete)
            {
                if(iconSetDisplayType == IconSetDisplayType.TileSet)
                {
                    Framework.CreateMapObject(MapObject.ObjectType.Geometry, ManualMapGenerator.instance.defaultTile.name, (int)mousePos.x, (int)mousePos.y);
                    Framework.UpdateMapLights();
                }

                if (iconSetDisplayType == IconSetDisplayType.MiscellaneousTileSet)
                {
                    MapObject mis = Framework.map.GetNodeAt((int)mousePos.x, (int)mousePos.y).miscellaneous;
                    if (mis != null)
                        Framework.DestroyMapObject(mis);
                    Framework.UpdateMapLights();
                }

                if (iconSetDisplayType == IconSetDisplayType.ActorSet)
                {
                    Actor act = Framework.map.GetActorAt((int)mousePos.x, (int)mousePos.y);
                    if(act != null)
                    {
                        Framework.DestroyMapObject(act.GetMapObject());
                        Framework.UpdateMapLights();
                    }
                }

                if(iconSetDisplayType == IconSetDisplayType.ItemSet)
                {
                    Item itm = Framework.map.GetNodeAt((int)mousePos.x, (int)mousePos.y).GetItem();
                    if(itm != null)
                    {
                        Framework.DestroyMapObject(itm.GetMapObject());
                        Framework.UpdateMapLights();
                    }
                }
                if(iconSetDisplayType == IconSetDisplayType.TeleportSet)
                {
                    GeneralObject gob = Framework.map.GetNodeAt((int)mousePos.x, (int)mousePos.y).generalObj;
                    if(gob != null)
                    {
                        Framework.DestroyMapObject(gob.GetMapObject());
                        Framework.UpdateMapLights();
                    }
                }
            }
        }

        /// <summary>
        /// Paints with activeGUIicon.geometry rather than with the geometry argument. Single mode
        /// replaces one cell; Fill mode flood-fills.
        /// </summary>
        private void PlaceGeometry(GameObject geometry, int x, int y)
        {
            if (paintBehaviour == PaintBehaviour.Single)
            {
                PlaceGeometry(activeGUIicon.geometry, x, y);
                Framework.UpdateMapLights();
            }
            if(paintBehaviour == PaintBehaviour.Fill)
            {
                
                // The fill uses the name of the clicked cell's current geometry as its match key.
                // It starts with prev and next both set to the clicked cell, and the clicked cell
                // is painted last so it is covered even when no neighbour matches.
                FillWithGeometry(Framework.map.GetNodeAt(x, y).geometry.name, x, y, x, y, x, y);
                PlaceGeometry(activeGUIicon.geometry, x, y);
                Framework.UpdateMapLights();
            }
        }

        /// <summary>
        /// Needs a prior Select click; before that SelectedObject is null and this throws
        /// NullReferenceException.
        /// </summary>
        public T GetSelectedObject<T>() where T : Component
        {
            return SelectedObject.GetComponent<T>();
        }

        void PlaceGeometry(MapObject geometry, int x, int y)
        {
            Framework.CreateMapObject(MapObject.ObjectType.Geometry, geometry.name, x, y);
        }

        /// <summary>
        /// Recursive flood fill. x is the current cell, prevX/prevY the cell the call came from,
        /// and nextX/nextY equal x/y. Example: a map 3 wide and 1 high, all Grass, painted with
        /// Stone from (0,0). Right to (1,0) matches, so it is painted and the call recurses. From
        /// there, (2,0) is painted, and its left neighbour is the previous cell, so it is skipped.
        /// Back at the top, (0,0) is then painted by PlaceGeometry. Each cell along the path adds
        /// one call to the stack.
        /// </summary>
        void FillWithGeometry(string name, int x, int y, int prevX, int prevY, int nextX, int nextY)
        {
            // Neighbours are tried in the order up, right, down, left. Each one that passes is
            // painted before recursing into it.
            if(IsGeoValid(name, nextX, nextY+1, prevX, prevY))
            {
                PlaceGeometry(activeGUIicon.geometry, nextX, nextY+1);
                FillWithGeometry(name, nextX, nextY + 1, x, y, nextX, nextY+1);
            }
            if(IsGeoValid(name, nextX+1, nextY, prevX, prevY))
            {
                PlaceGeometry(activeGUIicon.geometry, nextX+1, nextY);
                FillWithGeometry(name, nextX+1, nextY, x, y, nextX+1, nextY);
            }
            if(IsGeoValid(name, nextX, nextY-1, prevX, prevY))
            {
                PlaceGeometry(activeGUIicon.geometry, nextX, nextY-1);
                FillWithGeometry(name, nextX, nextY-1, x, y, nextX, nextY-1);
            }
            if(IsGeoValid(name, nextX-1, nextY, prevX, prevY))
            {
                PlaceGeometry(activeGUIicon.geometry, nextX-1, nextY);
                FillWithGeometry(name, nextX-1, nextY, x, y, nextX-1, nextY);
            }
        }

        /// <summary>
        /// The bounds are checked before GetNodeAt, so no lookup ever falls outside the map.
        /// </summary>
        bool IsGeoValid(string name, int x, int y, int prevX, int prevY)
        {
            // Only blocks stepping straight back to the cell the call came from. Cells painted
            // earlier stop matching only if their new geometry reports a different name.
            if (x == prevX && y == prevY)
                return false;
            if (x < 0 || y < 0)
                return false;
            if (x >= ManualMapGenerator.instance.mapWidth || y >= ManualMapGenerator.instance.mapHeight)
                return false;
            if (name != Framework.map.GetNodeAt(x, y).geometry.name)
                return false;
            // Filling a region with the same tile it already has is refused at once, which also
            // keeps that case from recursing.
            if (name == activeGUIicon.geometry.name)
                return false;

            return true;
        }
    }
}
