using UnityEngine;

public class SelfDestruct : MonoBehaviour
{
    public float selfdestruct_in = 4.0f;    // time (s) till destruction
    
    void Start()
    {
        // Unity's delayed Destroy counts the delay in seconds from Start, so a value of 0 destroys
        // at frame end.
        Destroy(gameObject, selfdestruct_in);
    }
}
