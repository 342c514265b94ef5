using UnityEngine;

namespace Elvavel {

	public class Emu_System {

		/// <summary>
		/// Puts a new text label at position in color and returns it; the caller sets its text.
		/// </summary>
		public static TextMesh AddNewText(Vector2 position, Color color) {
			TextMesh textMesh = new GameObject ("Text").AddComponent<TextMesh> ();
			textMesh.transform.position = position;
			textMesh.color = color;
			return textMesh;
		}
	}

}
