/*
 * Holds a MonoBehaviour with empty Start and Update methods and no attack logic.
 */
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class NecromancerAttack : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
