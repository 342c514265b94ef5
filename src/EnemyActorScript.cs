/*
 * Enemy hooks: on death, drops the items of the map object's LootTable at the owner's truncated
 * grid position, and reports each hit to the message log.
 */
using UnityEngine;
using Elvavel;

public class EnemyActorScript : ELVAVEL_ScriptCallback
{
	public EnemyActorScript()
	{
	}

	public override void OnDeath(Actor killingActor)
	{
		// Drop items
		LootTable drop = mapObject.GetComponent<LootTable>();
		drop.DropItems((int)owner.GetPosition().x, (int)owner.GetPosition().y);
	}

	public override void OnDamageGiven(Actor defendingActor, float damage)
	{
		ELVAVEL_UI.instance.messageBox.AddEntry(owner.Name + " has hit " + defendingActor.Name + " for: " + damage + " HP!");
	}
}
