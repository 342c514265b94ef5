/*
 * Drops the inventory item whose int index is passed as info. CanPerform only checks that the
 * index is below the item count, not mana or cooldown.
 */
using System;
using UnityEngine;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Actions/Action_DropItem")]
	public class Action_DropItem : Action
	{
		public override bool CanPerform(object info = null)
		{
			int index = (int) info;
			return owner.inventory.GetItemCount() > index;
		}

		public override void Perform(object info = null)
		{
			base.Perform(info);
			owner.inventory.DropItem((int) info);
		}
	}
}
