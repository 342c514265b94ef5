/*
 * Player hooks that refresh the HUD with total health, mana and attack on creation and at each
 * turn end, and post kills, hits and level-ups to the message log.
 */
using UnityEngine;
using Elvavel;

public class MainActorScript : ELVAVEL_ScriptCallback
{
	public MainActorScript()
	{
	}

	public override void OnCreated()
	{
		UpdateUI();
	}

	public override void OnTurnEnd()
	{
		UpdateUI();
	}
	
	public override void OnKill(Actor deadActor)
	{
		ELVAVEL_UI.instance.messageBox.AddEntry(owner.Name + " has killed " + deadActor.Name + "!!!");
	}

	public override void OnDamageGiven(Actor defendingActor, float damage)
	{
		ELVAVEL_UI.instance.messageBox.AddEntry(owner.Name + " has hit " + defendingActor.Name + " for: " + damage + " HP!");
	}

	/// <summary>
	/// AddExperience returns the number of levels gained, and OnLevelUp fires once per level, so a
	/// gain that spans two levels logs two messages.
	/// </summary>
	public override void OnExperienceGained(float experienceGained)
	{
		int levelsUp = owner.experienceSystem.AddExperience(experienceGained);
		for (int i = 0; i < levelsUp; i++)
		{
			OnLevelUp();
		}
	}
	
	public override void OnLevelUp()
	{
		ELVAVEL_UI.instance.messageBox.AddEntry("Level up!");
	}
	
	void UpdateUI()
	{
		Statistics totalStats = owner.GetTotalStatistics();
		ELVAVEL_UI.instance.SetPlayerHP(totalStats.health.Current);
		ELVAVEL_UI.instance.SetPlayerMP(totalStats.mana.Current);
		ELVAVEL_UI.instance.SetPlayerAtk(totalStats.attack.Current);
	}
}
