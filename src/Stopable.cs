/*
 * Keeps a unit from acting for a set number of turns: Init binds the unit, ActivateStop blocks it,
 * and each Tick counts one turn until the block lifts.
 */
using DG.Tweening;
using UnityEngine;

public class Stopable : MonoBehaviour
{
    protected Unit target;
    protected int maxStopCount;
    protected int turnCount;
    protected bool activate;

    public virtual void Init(Unit target)
    {
        this.target = target;
    }

    public virtual void ActivateStop(int maxStopCount)
    {
        // Ignored while already active, so the count is not restarted.
        if (this.activate == true)
        {
            return;
        }
        target.SetCanPerform(false);
        this.turnCount = 0;
        this.maxStopCount = maxStopCount;
        this.activate = true;
    }

    public virtual void Tick()
    {
        if (this.activate == false)
        {
            return;
        }
        turnCount++;
        // The comparison is strictly greater, so with maxStopCount 2 the unit stays stopped
        // through two Ticks and acts again on the third.
        if (turnCount > maxStopCount)
        {
            this.activate = false;
            target.SetCanPerform(true);
        }

    }

    // When unit resetting is called.
    public virtual void Reset() {}
}
