/*
 * Represents one dungeon tile: its sprite and shadow, whether units may step onto it, whether it
 * counts as an obstacle, and the unit standing on it.
 */
using Gamelogic.Grids;
using UnityEngine;
using UnityEngine.UI;

public class DungeonCell : SpriteCell
{
    public enum DungeonCellType
    {
        Floor, HorizontalWall, VerticallWall
    }

    public SpriteRenderer spriteRenderer;
    public GameObject shadow;

    public DungeonCellType cellType;
    public bool walkable = true;
    [HideInInspector] public Unit unit;
    public bool obstacle;

    void Start()
    {
        
    }

    public void SetSprite(Sprite sprite, bool enableShadow)
    {
        spriteRenderer.sprite = sprite;
        shadow.SetActive(enableShadow);
    }

    /// <summary>
    /// A dead unit's reference may stay set, but only a living unit counts as occupying the cell.
    /// </summary>
    public bool HasUnit()
    {
        if (unit != null)
        {
            return !unit.IsDead();
        }
        return false;
    }

    public Unit GetUnit()
    {
        return unit;
    }
}
