using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/UI/UI_MessageLog")]
	public class UI_MessageLog : MonoBehaviour
	{
		public int entryLimit;

		List<string> entries = new List<string>();
		public Text log;

		/// <summary>
		/// Keeps only the newest entryLimit entries, dropping the oldest, and rebuilds the whole
		/// text on every call. With entryLimit 3, a fourth entry removes the first.
		/// </summary>
		public void AddEntry(string text)
		{
			entries.Add(text);
			if (entries.Count > entryLimit)
			{
				entries.RemoveAt(0);
			}

			string output = string.Empty;
			for (int i = 0; i < entries.Count; i++)
			{
				output += entries[i] + "\n";
			}
			log.text = output;
		}

		public void Clear()
		{
			entries.Clear();
			log.text = string.Empty;
		}
	}
}
