/*
 * When used, a chest spends one use through Item.OnUse and drops its LootTable's loot at its
 * position, truncated to integers.
 */
using UnityEngine;

namespace Elvavel
{
    [UnityEngine.AddComponentMenu("Scripts/Elvavel/Items/General/Chest")]
    [RequireComponent(typeof(LootTable))]
    public class Chest : Item
    {
        public override void OnUse()
        {
            base.OnUse();

            LootTable lootTable = GetComponent<LootTable>();
            lootTable.DropItems((int)transform.position.x, (int)transform.position.y);
        }
    }
}
