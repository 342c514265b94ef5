using UnityEngine;
using Gamelogic.Grids;

/// <summary>
/// Abstract class MovingObject is a base class for all unit in game
/// </summary>

public abstract class MovingObject : MonoBehaviour
{
    /// <summary>
    /// Cell of this unit on the Gamelogic rect grid.
    /// </summary>
    public RectPoint cellPosition;

    // hp of this object
    private int hp;
}
