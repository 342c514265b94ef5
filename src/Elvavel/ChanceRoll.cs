using System.Collections.Generic;
using UnityEngine;

namespace Elvavel
{
	/**
	* Elvavel.ChanceRoll
	* Given a list of rarities, returns a random index based on the rarities
	**/
	public class ChanceRoll
	{
		struct Possibility
		{
			public int index;
			public float rarity;
			public bool finished;

			public Possibility(int index, float rarity, bool finished)
			{
				this.index = index;
				this.rarity = rarity;
				this.finished = finished;
			}
		}

		struct Thing
		{
			float from;
			float to;
			public Possibility pos;

			public Thing(float from, float to, Possibility pos)
			{
				this.from = from;
				this.to = to;
				this.pos = pos;
			}

			public bool isInside(float number)
			{
				return number >= from && number <= to;
			}
		}

		List<Possibility> list;
		bool takeAwayPossibilityAfterRoll;

		public ChanceRoll(bool takeAway = false)
		{
			list = new List<Possibility>();
			takeAwayPossibilityAfterRoll = takeAway;
		}

		public void Add(float rarity)
		{
			list.Add(new Possibility(list.Count, rarity, false));
		}

		public int Count()
		{
			return list.Count;
		}

		/// <summary>
		/// Each remaining possibility gets a slice of the total rarity. For example, rarities 1 and
		/// 3 give slices 0–1 and 1–4, so index 1 wins about 3 times in 4. Returns -1 when the list
		/// is empty or everything has been taken away.
		/// </summary>
		public int Roll()
		{
			float totalChance = 0f;
			float ins = 0f;
			List<Thing> things = new List<Thing>();
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].finished)
				{
					continue;
				}
                
				ins = ins + list[i].rarity;
				things.Add(new Thing(totalChance, ins, list[i]));
				totalChance = ins;
			}
			float rand = Random.Range(0f, ins);

			int index = -1;
			for (int i = 0; i < things.Count; i++)
			{
				// Slice bounds are inclusive, so a roll exactly on a boundary goes to the earlier
				// slice.
				if (things[i].isInside(rand))
				{
					index = things[i].pos.index;
					break;
				}
			}

			if (index == -1)
			{
				return -1;
			}

			if (takeAwayPossibilityAfterRoll)
			{
				// A taken index is skipped by later rolls but keeps its original index number.
				list[index] = new Possibility(list[index].index, list[index].rarity, true);
			}
            
			return index;
		}
	}

}
