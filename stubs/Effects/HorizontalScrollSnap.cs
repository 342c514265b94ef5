// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions.HorizontalScrollSnap): a plain component type; nothing snaps.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
    }
}
