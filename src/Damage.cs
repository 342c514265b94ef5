/*
 * Pairs an integer damage amount with whether it is physical or magical.
 */
using Gamelogic.Grids;
using UnityEngine;

public class Damage
{
    public DamageType damageType;
    public int damage;

    public enum DamageType
    {
        Physical,Magical
    }
}
