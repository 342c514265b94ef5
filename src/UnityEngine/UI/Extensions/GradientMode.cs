/*
 * Declares two enums: gradient mode (Global or Local) and gradient direction (vertical, horizontal
 * or either diagonal).
 */
namespace UnityEngine.UI.Extensions
{
    public enum GradientMode
    {
        Global,
        Local
    }

    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft,
    }
}
