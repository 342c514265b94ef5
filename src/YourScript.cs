using UnityEngine;
using Elvavel;

// Feel free to delete this class here.
public class YourScript : ELVAVEL_ScriptCallback
{
	public YourScript()
	{
	}

	/// <summary>
	/// Example hook. Attach it by listing "YourScript" as a script name, since the class has no
	/// namespace.
	/// </summary>
	public override void OnCreated()
	{
		Debug.Log("I got created, yay!");
	}

	public override void OnDeath(Actor killingActor)
	{
		Debug.Log("I got killed by " + killingActor.Name + ", boo!");
	}
}
