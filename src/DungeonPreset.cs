/*
 * Holds per-dungeon content: floor and wall sprite lists, monster pools, torch prefab, door sprite
 * and music name, read when a floor is built.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonPreset : MonoBehaviour
{
    public List<Sprite> floorSprites;
    public List<Sprite> verticalWallSprites;
    public List<Sprite> horizontalWallSprites;
    public List<Monster> meleeMonsters;
    public List<Monster> rangeMonsters;
    public List<Monster> miniBosses;
    public List<Monster> monsters;
    public GameObject torchPrefab;
    public Sprite doorSprite;
    public string bgmName;
}
