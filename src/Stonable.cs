/*
 * Adds a stone look to a stop: ActivateStop stops the target through Stopable and attaches a
 * _2dxFX_StoneFX component. That component is switched off and destroyed when the stop runs out in
 * Tick or when Reset is called.
 */
using DG.Tweening;
using UnityEngine;


public class Stonable : Stopable {

    private _2dxFX_StoneFX stoneFX;

    public override void Init(Unit target)
    {
        base.Init(target);
    }

    public override void ActivateStop(int maxStopCount)
    {
        if (this.activate == true)
        {
            return;
        }
        base.ActivateStop(maxStopCount);
        stoneFX = target.gameObject.AddComponent<_2dxFX_StoneFX>();
        stoneFX.IntoStone = 0.85f;
        stoneFX.Deep = 1;
        stoneFX.ActiveChange = true;
    }

    public override void Tick()
    {
        base.Tick();
        if(turnCount > maxStopCount)
        {
            stoneFX.ActiveChange = false;
            Destroy(stoneFX);
        }
    }

    public override void Reset()
    {
        // Frees the target at once, however many turns remain.
        activate = false;
        target.SetCanPerform(true);
        if (stoneFX != null)
        {
            stoneFX.ActiveChange = false;
            Destroy(stoneFX);
        }
    }
}
