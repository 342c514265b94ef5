/*
 * Moves Camera.main over the current map in the editor. WASD pans it in its local plane, scaled by
 * mouseSpeed and frame time, and the scroll wheel dollies it along its forward axis. Start centers
 * the camera over Framework.map and sets how far out it may zoom.
 */
using UnityEngine;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Map Editor/MapGeneratorInput")]
	/// <summary>
	/// Camera panning and zooming input for the map editor.
	/// </summary>
	public class ManualMapGeneratorInput : MonoBehaviour
	{
		public float mouseSpeed;
		public float zoomSpeed;
		float zoomOutLimit;
		void Start ()
		{
			// The zoom-out limit scales with the larger map side; a 50x30 map lets z go no lower
			// than -60.
			zoomOutLimit = -Mathf.Max (Framework.map.width, Framework.map.height) * 1.2f;
			//center camera
			Camera.main.transform.position = new Vector3 (Framework.map.width / 2, Framework.map.height / 2, -10);
		}
		void Update () {
			HandleMouseCameraMovement ();
			HandleMouseWheelScroll ();
		}

		void HandleMouseWheelScroll ()
		{
			Vector3 direction = Vector3.forward * Input.GetAxis ("Mouse ScrollWheel") * zoomSpeed;
			Camera.main.transform.Translate (direction);
			Vector3 currentPos = Camera.main.transform.position;
			// The clamp runs after the move, keeping z between zoomOutLimit and -8.
			if (currentPos.z >= -8)
				Camera.main.transform.position = new Vector3 (currentPos.x, currentPos.y, -8); 
			if (currentPos.z <= zoomOutLimit)
				Camera.main.transform.position = new Vector3 (currentPos.x, currentPos.y, zoomOutLimit);
		}
		void HandleMouseCameraMovement() {
			Vector2 direction = Vector2.zero;
			float moveSpeed = mouseSpeed * Time.deltaTime;
			if (Input.GetKey(KeyCode.A))
				direction.x--;
			if (Input.GetKey(KeyCode.D))
				direction.x++;
			if (Input.GetKey(KeyCode.S))
				direction.y--;
			if (Input.GetKey(KeyCode.W))
				direction.y++;

			Camera.main.transform.Translate (new Vector3(direction.x, direction.y, 0) * moveSpeed);
		}
	}
}
