/*
 * Holds scene references to floors, top and bottom spawn points, and monsters.
 */
using UnityEngine;

public class DungeonSetting : MonoBehaviour
{
    public Transform floors;
    public Transform[] topSpawnPoint;
    public Transform[] bottomSpawnPoint;
    public Monster[] monsters;
}
