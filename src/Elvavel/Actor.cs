/*
 * Represents one map actor: its faction, statistics, inventory, experience, action components and
 * the AI that chooses among them. ComputeAction clears the pending action and lets the AI pick one
 * through CanPerform and SetAction. The chosen action is then costed with GetActionCost and run
 * with PerformAction. Destination holds the logical tile while Update slides the transform toward
 * it, so GetPosition reflects a move at once. Combat events go to the map object's script and to
 * the inventory, and Serialize and Deserialize handle one '|'-separated line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvavel
{	
	[AddComponentMenu("Scripts/Elvavel/Actor/Actor")]
	[RequireComponent(typeof(MapObject))]
	[RequireComponent(typeof(AI))]
	[RequireComponent(typeof(LootTable))]
	public class Actor : MonoBehaviour, CombatEvents
	{
        public enum Faction
        {
            Unknown,
            BadGuys,
            GoodGuys
        }
        
		[Tooltip("Name of the Actor.")]
		public string Name;
		
		[Tooltip("Refers to the Faction this Actor belongs to, You can check this to determine whether some actors are friends or enemies.")]
		public Faction faction;
		
		[Tooltip("Whether or not this Actor is the 'main' Actor of the game. Usually refers to the Actor being used by the player.")]
		public bool isTheMainActor;
		
		[Tooltip("Whether or not this actor requires input from the user (such as keyboard input), should be true for the main actor.")]
		public bool requiresUserInput;
		
        /// <summary>
        /// The logical position used by all map logic; it can differ from transform.position while
        /// the sprite is still moving.
        /// </summary>
        Vector2 Destination { get; set; }
        
		public Statistics statistics;
		
        [HideInInspector]
		public AI ai;
		
        /// <summary>
        /// The pending action and its argument, set by SetAction and used by PerformAction; info
        /// stays untyped, so each action casts it to what it expects: an int index, a Vector2 tile
        /// or nothing.
        /// </summary>
        Action actionToPerform;
        object actionInformation;
		
		[Tooltip("A list which contains all the actions that this actor is capable of doing. It is safe to modify during gameplay.")]
        public List<Action> actions = new List<Action>();
		
		[Tooltip("Stores all the items, consumables or equippables that belong to this Actor.")]
		public Inventory inventory = new Inventory();
		public ExperienceSystem experienceSystem = new ExperienceSystem();
		
        MapObject mapObjectRef;
        
        /// <summary>
        /// Starts Destination at the placed transform position so Update does not move the actor at
        /// start. Each entry in actions is replaced by a new instance of the prefab of the same
        /// name under Actions/, parented to and owned by this actor, so cooldowns are kept per
        /// actor.
        /// </summary>
        void Awake()
        {
        	ai = GetComponent<AI>();
            inventory.SetOwner(this);
            experienceSystem.Init();
            Destination = transform.position;

            for (int i = 0; i < actions.Count; ++i)
            {
            	Transform actionTransform = (Framework.InstantiatePrefab("Actions/", actions[i].name)).transform;
            	actionTransform.SetParent(transform);
                Action action = actionTransform.GetComponent<Action>();
                
                action.SetOwner(this);
                actions[i] = action;
            }
        }

        void Update()
        {
			// Compares only x and y, so a z offset on the transform does not keep the
			// interpolation running.
			if ((Destination.x == transform.position.x) && 
				(Destination.y == transform.position.y)) 
			{
				return;
			}
			
			transform.position = Utilities.Interpolate(transform.position, Destination);
        }
        
        public void SetDestination(Vector2 destination)
        {
        	Destination = destination;
        }
        
        /// <summary>
        /// Unlike SetDestination, this also moves the transform, so the actor jumps to the position
        /// without sliding.
        /// </summary>
        public void SetPosition(Vector2 position)
        {
        	Destination = position;
        	transform.position = position;
        }
        
		public Vector2 GetPosition()
        {
            return Destination;
        }
		
		public MapObject GetMapObject()
		{
			// Caches the MapObject on first use; the RequireComponent attribute keeps one
			// attached.
			if (mapObjectRef == null)
			{
				mapObjectRef = this.GetComponent<MapObject>();
			}
			return mapObjectRef;
		}
		
		/// <summary>
		/// Only equality is checked, so two Unknown actors count as allies.
		/// </summary>
		public bool CompareActorFaction(Actor actor)
		{
			return (faction == actor.faction);
		}
        
        public void SetAction(Action actionToPerform, object actionInformation = null)
        {
            this.actionToPerform = actionToPerform;
            this.actionInformation = actionInformation;
        }
        
        /// <summary>
        /// GetAction matches the exact type and throws when the actor lacks it; a subclass of T
        /// does not match.
        /// </summary>
        public void SetAction<T>(object actionInformation = null) where T : Action
        {
            actionToPerform = GetAction<T>();
            this.actionInformation = actionInformation;
        }

        // returns whether or not an action was set
        public bool ComputeAction()
        {
            // Clearing first means a leftover action from the previous turn cannot count as a new
            // choice; the method returns false if the AI set nothing, for example when the player
            // pressed no key.
            actionToPerform = null;
            actionInformation = null;
			ai.OnUpdate();
			
			return actionToPerform != null;
        }
        
        public void PerformAction()
        {
            // Must follow a ComputeAction that returned true, since actionToPerform is null
            // otherwise.
            actionToPerform.Perform(actionInformation);
        }
        
        public float GetActionCost()
        {
            return actionToPerform.GetEnergyCost();
        }
		
		public T GetAction<T>() where T : Action
		{
			for (int i = 0; i < actions.Count; ++i)
			{
				if (actions[i].GetType() == typeof(T))
				{
					return actions[i] as T;
				}
			}
			
			throw new Exception("Could not find the given action: " + typeof(T) + " actor: " + this.name);
		}

        public bool CanPerform<T>(object info = null) where T : Action
        {
            T action = GetAction<T>();
            // Delegates to the action's own CanPerform, which for some actions leaves out the base
            // mana and cooldown test.
            return action.CanPerform(info);
		}

        /// <summary>
        /// Ticks every action's cooldown once, then runs the map object's OnTurnEnd script.
        /// </summary>
        public void OnTurnEnd()
        {
			// update our actions  
			for (int i = 0; i < actions.Count; ++i)
			{
				actions[i].OnTurnEnd();
			}
			
			// notify scripts
			GetMapObject().scriptObject.CallScript("OnTurnEnd");
        }

		public Statistics GetTotalStatistics()
		{
			Statistics stat = new Statistics();
			stat.Set(statistics);
			stat.Add(inventory.GetTotalStatistics());
			// Add refills each sum to its Max, so health and mana take off again what the actor has lost.
			stat.health.Modify(statistics.health.Current - statistics.health.Max);
			stat.mana.Modify(statistics.mana.Current - statistics.mana.Max);
			return stat;
		}
		
		/// <summary>
		/// Each event hook calls the map object's script under the event's name, then forwards to
		/// the inventory; OnDamageTaken also tells the AI who attacked.
		/// </summary>
		public virtual void OnDeath(Actor deadActor, Actor killingActor)
		{
            GetMapObject().scriptObject.CallScript("OnDeath", killingActor);
			inventory.OnDeath(deadActor, killingActor);
		}

		public virtual void OnKill(Actor killingActor, Actor deadActor)
		{
            GetMapObject().scriptObject.CallScript("OnKill", deadActor);
			inventory.OnKill(killingActor, deadActor);
		}

		public virtual void OnLevelUp(Actor actor)
		{
            GetMapObject().scriptObject.CallScript("OnLevelUp");
			inventory.OnLevelUp(actor);
		}

		public virtual void OnCritical(Actor attackingActor, Actor defendingActor)
		{
            GetMapObject().scriptObject.CallScript("OnCritical", defendingActor);
			inventory.OnCritical(attackingActor, defendingActor);
		}

		public virtual void OnEvade(Actor evadingActor, Actor evadedActor)
		{
            GetMapObject().scriptObject.CallScript("OnEvade", evadedActor);
			inventory.OnEvade(evadingActor, evadedActor);
		}

		public virtual void OnDamageGiven(Actor actorThatGaveDamage, Actor actorThatTookDamage, float damageAmount)
		{
            GetMapObject().scriptObject.CallScript("OnDamageGiven", actorThatTookDamage, damageAmount);
			inventory.OnDamageGiven(actorThatGaveDamage, actorThatTookDamage, damageAmount);
		}

		public virtual void OnDamageTaken(Actor actorThatTookDamage, Actor actorThatGaveDamage, float damageAmount)
		{
            GetMapObject().scriptObject.CallScript("OnDamageTaken", actorThatGaveDamage, damageAmount);
            ai.OnAttacked(actorThatGaveDamage);
			inventory.OnDamageTaken(actorThatTookDamage, actorThatGaveDamage, damageAmount);
		}

		public virtual void OnExperienceToGain(Actor actor, ref float experienceToGain)
		{
            GetMapObject().scriptObject.CallScript("OnExperienceToGain", experienceToGain);
			inventory.OnExperienceToGain(actor, ref experienceToGain);
		}

		public virtual void OnExperienceGained(Actor actor, float experienceGained)
		{
            GetMapObject().scriptObject.CallScript("OnExperienceGained", experienceGained);
			inventory.OnExperienceGained(actor, experienceGained);
		}
		
		/// <summary>
		/// Deserialize expects the faction at field index 2 and statistics, AI, inventory and
		/// experience at indices 3 to 6, so this order and each part's separator count must not
		/// change.
		/// </summary>
		public string Serialize(Framework.LoadStyle loadStyle)
		{
			// the map object
			string contents = GetMapObject().Serialize(loadStyle);
			
			// the faction
			string factionString = string.Empty;
			switch (faction)
			{
				case Faction.Unknown:
					factionString = "Unknown";
					break;

				case Faction.GoodGuys:
					// The stored words are singular and differ from the enum names; Deserialize
					// matches these exact strings.
					factionString = "GoodGuy";
					break;

				case Faction.BadGuys:
					factionString = "BadGuy";
					break;
			}			
			contents += factionString + " | ";
			
			// the statistics
			contents += statistics.Serialize(loadStyle);
			
			// AI
			contents += ai.Serialize(loadStyle);
			
			// inventory
			contents += inventory.Serialize(loadStyle);
			
			// experience and level
			contents += experienceSystem.Serialize(loadStyle);
			
			return contents;
		}
		
		public void Deserialize(Framework.LoadStyle loadStyle, string fileLine, Map mapBeingLoaded)
		{
			// The map object parses the whole line first, then this method splits it on '|'.
			GetMapObject().Deserialize(loadStyle, fileLine);
			string[] splits = fileLine.Split('|');
			
			// cleanup whitespace
			for (int i = 0; i < splits.Length; ++i)
			{
				splits[i] = splits[i].Trim();
			}
			
			// the faction
			if (splits[2] == "Unknown")
			{
				faction = Faction.Unknown;
			}
			else if (splits[2] == "GoodGuy")
			{
				faction = Faction.GoodGuys;
			}
			else if (splits[2] == "BadGuy")
			{
				faction = Faction.BadGuys;
			}
			
			// statistics
			if (loadStyle == Framework.LoadStyle.PersistentPath)
			{
				statistics.Deserialize(loadStyle, splits[3]);
			}
			
			// ai
			ai.Deserialize(loadStyle, splits[4]);
			
			if (loadStyle == Framework.LoadStyle.PersistentPath)
			{
				// inventory
				inventory.Deserialize(loadStyle, splits[5], mapBeingLoaded);
				
				// experience and level
				experienceSystem.Deserialize(loadStyle, splits[6], mapBeingLoaded);
			}
		}
	}
}
