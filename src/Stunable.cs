/*
 * Shows a spinning stun effect over a stopped unit. ActivateStop spawns it at the target, and
 * Update moves it with the target each frame. It is destroyed when Tick ends the stop, on Reset,
 * or when the target dies.
 */
using DG.Tweening;
using UnityEngine;

public class Stunable : Stopable {

    public GameObject stunFXPrefab;

    private GameObject stunFX;

    public override void ActivateStop(int maxStopCount)
    {
        if (this.activate == true)
        {
            return;
        }
        base.ActivateStop(maxStopCount);
        // Unity's null check is true after Destroy, so each new stop spawns a fresh effect.
        if (stunFX == null)
        {
            stunFX = Instantiate(stunFXPrefab, target.transform.position, Quaternion.identity);
            // Turns 360 degrees every 0.8 s; SetLoops(-1) repeats this without end.
            stunFX.transform.DORotate(new Vector3(0f, 0f, 360f), 0.8f, RotateMode.FastBeyond360).SetLoops(-1);
        }
    }

    public override void Tick()
    {
        base.Tick();
        if (this.turnCount > maxStopCount)
        {
            Destroy(stunFX);
        }
    }

    void Update()
    {
        if (this.activate == false)
        {
            return;
        }

        if (this.target != null && this.stunFX != null)
        {
            this.stunFX.transform.position = target.transform.position;
            // A death ends the stop here without calling SetCanPerform.
            if (this.target.IsDead())
            {
                Destroy(this.stunFX);
                this.activate = false;
            }
        }
    }

    public override void Reset()
    {
        activate = false;
        target.SetCanPerform(true);
        Destroy(stunFX);
    }
}
