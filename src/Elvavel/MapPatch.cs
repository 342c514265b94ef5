/*
 * Holds a map patch's width and height, which the patch description panel displays.
 */
using UnityEngine;

namespace Elvavel
{
    [AddComponentMenu("Scripts/Elvavel/Map/MapPatch")]
	public class MapPatch : MonoBehaviour
    {
        // Public -------------------------------------------------------------------
        public int width;
        public int height;
    }
}
