// Stand-in for Unity's engine (UnityEngine.EventSystems.EventSystem): the scene's UI event system; the pointer is never over UI.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		// The enabled event system (set when one is enabled).
		public static EventSystem current { get; set; }

		void OnEnable() { current = this; }

		void OnDisable() { if ((object)current == this) current = null; }

		public bool IsPointerOverGameObject() { return false; }
	}
}
