/*
 * Drops a random number of items at a tile. Each loot entry's chanceToDrop becomes a weight in a
 * ChanceRoll, and a count between minItemsToDrop and maxItemsToDrop inclusive is picked. Each drop
 * can be skipped by noDropChance; otherwise an entry is rolled and spawned by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvavel
{
    [UnityEngine.AddComponentMenu("Scripts/Elvavel/Items/LootTable")]
    public class LootTable : MonoBehaviour
    {
        /// <summary>
        /// This nested struct is named Item, so inside LootTable the item class has to be written
        /// Elvavel.Item.
        /// </summary>
        [System.Serializable]
        public struct Item
        {
            [SerializeField]
            [Tooltip("Prefab name of this particular item. Remember that it is assumed the prefab resides on a 'Resources' folder. Look at Simple Sword as an example.")]
            public Elvavel.Item item;

            [SerializeField]
            [Range(0, 100)]
            [Tooltip("How likely this particular item is to be chosen randomly. For example, if the loot table contains 2 items and both items have 100% chance to drop, then the chances are 50/50 (item 1 ranges from 0-99, item 2 ranges from 100-199 and a random number is chosen from 0 to 199).")]
            public float chanceToDrop;
        }

        [Tooltip("The minimum amount of items to be dropped.")]
        public int minItemsToDrop;
        [Tooltip("The maximum amount of items to be dropped.")]
        public int maxItemsToDrop;

        [Range(0, 100)]
        [Tooltip("The higher the value, the less likely items are to be dropped.")]
        public float noDropChance;

        [Tooltip("All items that can possibly be dropped from this Loot table.")]
        public List<Item> loot = new List<Item>();

        public void DropItems(int x, int y)
        {
            ChanceRoll chanceRoll = new ChanceRoll(false);
            
            for (int i = 0; i < loot.Count; i++)
                chanceRoll.Add(loot[i].chanceToDrop);

            // The int overload of Random.Range excludes its maximum, hence the +1; for example,
            // min 1 and max 3 yields 1, 2 or 3.
            int numOfItemsToDrop = Random.Range(minItemsToDrop, maxItemsToDrop + 1);
            for (int i = 0; i < numOfItemsToDrop; i++)
            {
                // Rolls an integer from 0 to 99, so a noDropChance of 25 skips values 0 to 24,
                // about one drop in four.
                if (Random.Range(0, 100) < noDropChance)
                    continue;

                // Weights were added in loot order, so the rolled index is used directly on loot.
                int itemIndex = chanceRoll.Roll();
                Framework.CreateMapObject(MapObject.ObjectType.Item, loot[itemIndex].item.name, x, y, null);
            }
        }
    }
}
