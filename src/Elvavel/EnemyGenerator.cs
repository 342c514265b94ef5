using UnityEngine;
using System.Collections.Generic;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Generators/Actors/EnemyGenerator")]
	/// <summary>
	/// Enemy generator for a procedurally generated map.
	/// </summary>
	public class EnemyGenerator : MonoBehaviour
	{
		[Range (0f, 50f)]
		public int minToSpawn;
		[Range (0f, 50f)]
		public int maxToSpawn;

		[System.Serializable]
		public class Enemy
		{
			public GameObject enemyObj;
			[Range (1, 100)]
			public int spawnChance;
		}

		public List<Enemy> enemyList = new List<Enemy> ();
		/// <summary>
		/// Dice weights are added in list order, so Roll returns an index into enemyList.
		/// </summary>
		ChanceRoll dice = new ChanceRoll (false);

		void Awake() {
			// Initialize the dice
			for (int i = 0; i < enemyList.Count; i++) {
				dice.Add (enemyList[i].spawnChance);
			}
		}

		/// <summary>
		/// Gets an enemy.
		/// </summary>
		/// <returns>The enemy.</returns>
		public string GetEnemy() {
			// Only the prefab name is returned; the framework creates the object by name.
			return enemyList [dice.Roll ()].enemyObj.name;
		}

	}
}
