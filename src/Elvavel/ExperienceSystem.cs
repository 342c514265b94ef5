using UnityEngine;
using System.Collections.Generic;

namespace Elvavel
{
	[System.Serializable]
	/// <summary>
	/// Experience system model. Represents how much more experience is needed to reach subsequent levels. Has a max level which is assumed to be the number of entries in the experience table.
	/// </summary>
	public class ExperienceSystem
	{
		/// <summary>
		/// Current level. Max level is assumed to be the number of entries in the experience table.
		/// </summary>
		[Tooltip("Current level. Max level is assumed to be the number of entries in the experience table.")]
		public int level;
		/// <summary>
		/// How much experience has been acquired. The value is automatically deduced by the level, so if you want an <see cref="Elvavel.Actor"/> to be level 3, all you need to modify is the level, not this value.
		/// </summary>
		[Tooltip("How much experience has been acquired. The value is automatically deduced by the level, so if you want an Actor to be level 3, all you need to modify is the level, not this value.")]
		public float experience;
		/// <summary>
		/// Represents how much experience is needed to reach subsequent levels.
		/// </summary>
		[Tooltip("Represents how much experience is needed to reach subsequent levels.")]
		public List<int> experienceTable = new List<int>();

		public ExperienceSystem() {
		}
			
		public void Init() {
			if (experienceTable.Count == 0) {
				return;
			}

			// Experience is reset to the threshold of the current level, so setting level alone
			// fixes the total. Level must index into the table.
			experience = experienceTable [level];
		}

		public int AddExperience(float experience) {
			if (experienceTable.Count == 0) {
				return 0;
			}

			int times = 0;
			this.experience += experience;
			// At max level experience still accumulates, but no level is gained.
			if (ReachedMaxLevel(level)) {
				return times;
			}
			// One large gain can cross several thresholds; the return value counts every level
			// gained.
			while (ShouldLevelUpHappen(level)) {
				level++;
				times++;
			}
			return times;
		}

		public int ToNext() {
			// Table entries are cumulative totals, e.g. table [0,100,250] with 120 experience at
			// level 1 gives 130 to next.
			return ReachedMaxLevel (level) ? 0 : (int)(experienceTable [level + 1] - experience);
		}

		bool ReachedMaxLevel(int level) {
			if (experienceTable.Count == 0) {
				return false;
			}
			// Max level is the last table index, so a table of 5 entries caps level at 4.
			return level == experienceTable.Count - 1;
		}
		bool ShouldLevelUpHappen(int level) {
			if (ReachedMaxLevel(level)) {
				return false;
			}
			return experience >= experienceTable[level + 1];
		}

		public string Serialize(Framework.LoadStyle loadStyle) {
			string dataString = string.Empty;

			dataString += " " + level;
			dataString += " " + experience;

			// The trailing " | " separates this block from the next section of the saved line.
			return dataString + " | ";
		}
		public void Deserialize(Framework.LoadStyle loadStyle, string fileLine, Map mapBeingLoaded) {
			// Splitting on single spaces assumes no leading space; if the line keeps the leading
			// space from Serialize, index 0 is empty.
			string[] parsed = fileLine.Split (' ');
			for (int i = 0; i < parsed.Length; i++) {
				parsed [i] = parsed [i].Trim ();
			}
			level = int.Parse (parsed [0]);
			experience = float.Parse (parsed [1]);
		}
	}
}
