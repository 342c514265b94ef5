/*
 * Lets the gate's particle object be shown or hidden.
 */
using UnityEngine;

public class SmallWarpGate : MonoBehaviour
{
    public GameObject warpParticle;

    public void SetEnableParticle(bool enable)
    {
        warpParticle.SetActive(enable);
    }
}
