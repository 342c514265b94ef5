/*
 * Attaches named script objects to map objects and passes game events to them by method name.
 * ELVAVEL_ScriptObject keeps a serializable list of names, creates each script by reflection,
 * binds it to a map object and caches its public methods. CallScript then invokes each cached
 * method whose name matches, on every attached script. Only the name list is a public field, so
 * after loading Initialize has to rebuild the instances before events are dispatched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvavel
{
	/// <summary>
	/// Base for scripts: every hook is empty, so a subclass overrides only the events it needs, and
	/// owner is the Actor on the bound map object.
	/// </summary>
	public class ELVAVEL_ScriptCallback
	{
		protected MapObject mapObject;
		protected Actor owner;

		public ELVAVEL_ScriptCallback()
		{
		}

		public void SetMapObject(MapObject mapObject)
		{
			this.mapObject = mapObject;
			// Must run before any hook that uses mapObject or owner; owner is null when the map
			// object has no Actor component.
			this.owner = this.mapObject.GetComponent<Actor>();
		}

		public virtual void OnCreated() { }
		public virtual void OnTurnEnd() { }
		public virtual void OnItemAdded(Item itemAdded) { }
		public virtual void OnLevelUp() { }
		public virtual void OnDeath(Actor killingActor) { }
		public virtual void OnKill(Actor deadActor) { }
		public virtual void OnCritical(Actor defendingActor) { }
		public virtual void OnEvade(Actor defendingActor) { }
		public virtual void OnDamageGiven(Actor defendingActor, float damage) { }
		public virtual void OnDamageTaken(Actor defendingActor, float damage) { }
		public virtual void OnExperienceToGain(float experienceToGain) { }
		public virtual void OnExperienceGained(float experienceGained) { }
	}

	[Serializable]
	public class ELVAVEL_ScriptObject
	{
		public bool Initialized { get; private set; }
		public List<string> scriptList = new List<string>();
		Dictionary<string, ScriptInfo> scripts = new Dictionary<string, ScriptInfo>();

		/// <summary>
		/// A duplicate name throws before scriptList is touched. The name goes to Type.GetType, so
		/// a type outside the calling assembly needs an assembly-qualified name.
		/// </summary>
		public void AddScript(string scriptName, MapObject mapObjectToAttachToScript, bool addToList = true)
		{
			if (scripts.ContainsKey(scriptName))
			{
				throw new System.Exception("ELVAVEL: Cannot add the same script to a mapObject more than once.");
			}

			if (addToList)
			{
				scriptList.Add(scriptName);
			}

			ELVAVEL_ScriptCallback script = (ELVAVEL_ScriptCallback)Reflection_GetInstance(scriptName);
			script.SetMapObject(mapObjectToAttachToScript);
			List<System.Reflection.MethodInfo> methods = new List<System.Reflection.MethodInfo>(script.GetType().GetMethods());
			scripts.Add(scriptName, new ScriptInfo(scriptName, script, methods));
		}

		public void RemoveScript(string scriptName, bool removeFromList = true)
		{
			if (!scripts.ContainsKey(scriptName))
			{
				throw new System.Exception("Attempted to remove a script which doesn't exist");
			}
			if (removeFromList)
			{
				scriptList.Remove(scriptName);
			}
			scripts.Remove(scriptName);
		}

		/// <summary>
		/// Scripts are visited in dictionary order, which is not defined. param must match the
		/// hook's parameters or the reflective call throws.
		/// </summary>
		public void CallScript(string methodName, params object[] param)
		{
			foreach (KeyValuePair<string, ScriptInfo> script in scripts)
			{
				script.Value.Invoke(methodName, param);
			}
		}

		/// <summary>
		/// Passes addToList false so the stored names are not appended again; a second call throws
		/// on the duplicate check.
		/// </summary>
		public void Initialize(MapObject mapObjectToAttachToScript)
		{
			Initialized = true;
			for (int i = 0; i < scriptList.Count; i++)
			{
				AddScript(scriptList[i], mapObjectToAttachToScript, false);
			}
		}

		private static object Reflection_GetInstance(string fullQualifiedName)
		{
			var type = Type.GetType(fullQualifiedName);
			if (type == null)
			{
				throw new System.Exception("Could not find: " + fullQualifiedName);
			}
			else
			{
				return System.Activator.CreateInstance(type);
			}
		}

		private class ScriptInfo
		{
			public string scriptName;
			public ELVAVEL_ScriptCallback instance;
			public List<System.Reflection.MethodInfo> methods;

			public ScriptInfo(string scriptName, ELVAVEL_ScriptCallback instance, List<System.Reflection.MethodInfo> methods)
			{
				this.scriptName = scriptName;
				this.instance = instance;
				this.methods = methods;
			}

			public void Invoke(string methodName, object[] param)
			{
				for (int i = 0; i < methods.Count; i++)
				{
					if (methodName == methods[i].Name)
					{
						methods[i].Invoke(instance, param);
					}
				}
			}
		}
	}
}
