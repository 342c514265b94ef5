/*
 * Adds the turn counter, turn limit and active flag shared by timed debuffs built on Passive.
 */
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public class OvertimeDebuff : Passive
{
    protected int maxDecayCount;
    protected int decayCount;
    protected bool activate;
}
