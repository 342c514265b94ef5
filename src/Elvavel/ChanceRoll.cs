/*
 * Picks a weighted random index: Add appends a possibility weighted by its rarity, and Roll lays
 * the unfinished ones end to end on a number line and draws a point on it. With takeAway true, a
 * rolled index is marked finished and skipped by later rolls, so repeated rolls sample without
 * replacement.
 */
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

		struct Slice
		{
			float from;
			float to;
			public Possibility possibility;

			public Slice(float from, float to, Possibility possibility)
			{
				this.from = from;
				this.to = to;
				this.possibility = possibility;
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
		/// Example with rarities 1, 3, 1: the slices are [0,1], [1,4] and [4,5], and the draw is in
		/// [0,5]. A draw of 2.5 gives index 1, and a draw on a shared edge such as 1 goes to the
		/// earlier slice.
		/// </summary>
		public int Roll()
		{
			float totalChance = 0f;
			float sliceEnd = 0f;
			List<Slice> slices = new List<Slice>();
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].finished)
				{
					continue;
				}
                
				sliceEnd = sliceEnd + list[i].rarity;
				slices.Add(new Slice(totalChance, sliceEnd, list[i]));
				totalChance = sliceEnd;
			}
			float rand = Random.Range(0f, sliceEnd);

			int index = -1;
			for (int i = 0; i < slices.Count; i++)
			{
				if (slices[i].isInside(rand))
				{
					index = slices[i].possibility.index;
					break;
				}
			}

			// Reached when no slice exists, because every possibility is finished or none was
			// added.
			if (index == -1)
			{
				return -1;
			}

			if (takeAwayPossibilityAfterRoll)
			{
				list[index] = new Possibility(list[index].index, list[index].rarity, true);
			}
            
			return index;
		}
	}

}
