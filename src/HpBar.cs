/*
 * Keeps a bar on screen 0.55 world units below its unit while updatePosition is on, fills it from
 * the unit's health ratio, and deactivates the bar when the unit dies, which also stops its Update
 * until something reactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour
{
	public Image background;
	public Image hpBar;

	Unit attachedUnit;
	public bool updatePosition = true;

	void Start ()
	{
		
	}

	public Unit AttachedUnit {
		get {
			return attachedUnit;
		}
		set {
			attachedUnit = value;
		}
	}
	
	void Update ()
	{
		if (attachedUnit != null) {
			if (hpBar == null) {
				return;
			}
			if (updatePosition) {
				Vector3 attachedPos = attachedUnit.transform.position;

				Vector3 pos = Camera.main.WorldToScreenPoint (new Vector3 (attachedPos.x, attachedPos.y - 0.55f, attachedPos.z));
				transform.position = pos;
			}

			hpBar.fillAmount = attachedUnit.currentStats.health.Ratio;

			if (attachedUnit.IsDead()) {
				this.gameObject.SetActive(false);
			}
		}
	}
}
