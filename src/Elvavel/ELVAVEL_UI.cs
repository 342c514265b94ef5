/*
 * Holds the HUD text fields and the message log behind a static instance set in Awake, so callers
 * need an ELVAVEL_UI that has already woken; the setters write numbers as plain strings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/UI/ELVAVEL_UI")]
	public class ELVAVEL_UI : MonoBehaviour
	{
		public static ELVAVEL_UI instance;

		public UI_MessageLog messageBox;
		
		public Text playerHP;
		public Text playerMP;
		public Text playerAtk;

		public Text mapName;

		private void Awake()
		{
			instance = this;
		}
		
		public void SetPlayerHP(float hp)
		{
			playerHP.text = string.Empty + hp;
		}

		public void SetPlayerMP(float mp)
		{
			playerMP.text = string.Empty + mp;
		}

		public void SetPlayerAtk(float atk)
		{
			playerAtk.text = string.Empty + atk;
		}

		public void SetMapName(string mapName)
		{
			this.mapName.text = mapName;
		}
	}
}
