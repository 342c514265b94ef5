// Stand-in for the 2DxFX sprite shader effects (_2dxFX_StoneFX, _2dxFX_Blood, _2dxFX_Color, _2dxFX_Fire): components holding the fields the game sets; nothing is drawn.
using UnityEngine;

public class _2dxFX_StoneFX : MonoBehaviour
{
    public bool ActiveChange;
    public float Deep;
    public float IntoStone;
}

public class _2dxFX_Blood : MonoBehaviour
{
    public float TurnToLiquid;
}

public class _2dxFX_Color : MonoBehaviour
{
}

public class _2dxFX_Fire : MonoBehaviour
{
}
