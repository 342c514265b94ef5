using System;
using UnityEngine;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Actions/Action_PickUpItem")]
	public class Action_PickUpItem : Action
	{
		public override bool CanPerform(object info = null)
		{
			// make sure we have one item to pick up
			MapNode currentNode = Framework.map.GetNodeAt((int) owner.GetPosition().x, (int) owner.GetPosition().y);
			
			if (currentNode.GetItemCount() == 0)
			{
				return false;
			}

			return true;
		}
		
		public override void Perform(object info = null)
		{
			base.Perform(info);
			
			// just one item for now
			Item item = Framework.PickUpItem(owner, (int) owner.GetPosition().x, (int) owner.GetPosition().y);
			ELVAVEL_UI.instance.messageBox.AddEntry("Picked up item: " + item.Name + "!");
			
			// Items set to Use or Equip are applied at once on pickup; Normal leaves them in the
			// inventory.
			if (item.behaviourOnPickUp == Item.BehaviourOnPickUp.Normal)
			{
				return;
			}
			
			if (item.behaviourOnPickUp == Item.BehaviourOnPickUp.Use)
			{
				owner.inventory.Use(item);
			}
			if (item.behaviourOnPickUp == Item.BehaviourOnPickUp.Equip)
			{
				owner.inventory.Equip(item);
			}
		}
	}
}
