/*
 * Opens the party screen's merchant panel when this object is clicked, ignoring presses that land
 * on UI elements.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Merchant : MonoBehaviour
{
	private void OnMouseOver()
	{
		if (EventSystem.current.IsPointerOverGameObject()) return;

		if (Input.GetMouseButtonDown(0))
		{
			Debug.Log("touch: " + gameObject.name);
			var partyScreen = GameManager.Instance.GetCurrentScreen<PartyScreen>();
			partyScreen.ShowMerchantPanel();
		}
	}
}
