/*
 * Keeps a width-by-height grid of MapNode cells and places map objects into them: geometry,
 * miscellaneous tiles, items, actors and general objects. It also keeps a dictionary of registered
 * actors and a list of light-emitting objects. Initialize must run before any node is touched,
 * because the grid stays null until then; LoadFromText reads the header, calls Initialize, then
 * rebuilds each object line by line. UpdateLights resets every node, marks nodes lit (all of them
 * under sunlight, otherwise per light source through FOV), then applies colors. SimulateTurn runs
 * the turn system, fires the end-of-turn delegate, then destroys the actors that DestroyMapObject
 * queued.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Newtonsoft.Json;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Map/Map")]
	public class Map : MonoBehaviour
	{
		/// <summary>
		/// SimulateTurn clears this before calling turnBasedSystem.Perform, so a callback only
		/// fires if it is attached during Perform. It is called once after Perform returns.
		/// </summary>
		public delegate void OnTurnEnd();
		public OnTurnEnd delegateOnTurnEnd = null;
		
		[Tooltip("The number of horizontal nodes of this Map.")]
		public int width;
		[Tooltip("The number of vertical nodes of this Map.")]
		public int height;
		[Tooltip("The color of a map node when it is lit up.")]
		public Color ambientColor = Color.gray;
		/// <summary>
		/// MapNode.ApplyColor reads this through Framework.map for nodes that are not visible and
		/// have never been lit.
		/// </summary>
		public Color unknownColor = Color.black;
		[Tooltip("if true, every node of this map will be lit up, regardless of visibility.")]
		public bool providesSunLight;
		/// <summary>
		/// When true, actors on nodes that are not visible get Color.clear in MapNode.ApplyColor
		/// instead of the node color.
		/// </summary>
		public bool hideUnlitActors;
		[Tooltip("Decreases the strength of all light-sources. Think of this as how 'foggy' you want the map to be. Value is ignored when 'providesSunLight' is true")]
		[Range(0,100)]public int visionReduction;
		
		/// <summary>
		/// Indexed as [x, y]. It is null until Initialize runs, so every accessor and loop over it
		/// needs Initialize to have run first.
		/// </summary>
		private MapNode[,] nodes;			// Stores every node within the map. Every single node is accessible here.
		
		/// <summary>
		/// Awake gives it a reference to this map before any turn is simulated.
		/// </summary>
		public TurnBasedSystem turnBasedSystem = new TurnBasedSystem();
		/// <summary>
		/// A source's index in this list becomes the light ID it passes to FOV.ComputeVisibility
		/// during UpdateLights.
		/// </summary>
		private List<MapObject> lightSources = new List<MapObject>();		// A list of objects that provide light.
		/// <summary>
		/// RegisterMapObject throws on a duplicate key and RemoveMapObject throws on a missing one.
		/// SaveToText writes actors from this dictionary, not from the nodes.
		/// </summary>
		public Dictionary<int, Actor> registeredActorsRef = new Dictionary<int, Actor>();		// A dictionary of every registered actor. The key is the InstanceID of the actor.
		
		/// <summary>
		/// Holds the result of the last SimulateTurn. It becomes MainActorDestroyed if the main
		/// actor was destroyed at the end of that turn.
		/// </summary>
		[HideInInspector]
		public TurnBasedSystem.TurnState turnState;
		
		/// <summary>
		/// In the Game task, DestroyMapObject queues actors here. SimulateTurn destroys them after
		/// the turn and its delegate have run.
		/// </summary>
		private List<Actor> actorsToRemove = new List<Actor>();
		
		void Awake()
		{
			turnBasedSystem.SetMapRef(this);
		}
		
		// Set the size of this map.
		public void Initialize()
		{
			// Replaces any existing grid with empty nodes sized from the current width and height.
			// A zero size gives an empty grid in which every position is out of bounds.
			nodes = new MapNode[width, height];
			
			for(int i=0; i<width; ++i)
			{
				for(int j=0; j<height; ++j)
				{
					nodes[i,j] = new MapNode();
				}
			}
		}
		
		/// <summary>
		/// Stores the settings first, so the parameterless Initialize allocates the grid at the new
		/// size.
		/// </summary>
		public void Initialize(int width, int height, bool providesSunLight, int visionReduction, Color ambientColor, Color unknownColor)
		{
			this.width = width;
			this.height = height;
			this.providesSunLight = providesSunLight;
			this.visionReduction = visionReduction;
			this.ambientColor = ambientColor;
			this.unknownColor = unknownColor;
			
			Initialize();
		}
		
		/// <summary>
		/// Needs the grid allocated. Node destruction removes tiles, items and general objects,
		/// while actors are only dropped from node lists; anything parented to this map goes with
		/// Destroy(gameObject), as Unity destroys children with their parent.
		/// </summary>
		public void Destroy()
		{
			for(int i=0; i<width; ++i)
			{
				for(int j=0; j<height; ++j)
				{
					nodes[i,j].Destroy();
				}
			}
			
			nodes = null;
			
			registeredActorsRef.Clear();
			lightSources.Clear();
			
			Destroy(gameObject);
		}
		
		// Registers the given MapObject to the desired node.
		public void RegisterMapObject(MapObject obj, int x, int y)
		{
			// The bounds check comes before any change, so an invalid position leaves the object
			// untouched.
			if(IsPositionOutOfBound(x, y))
			{
				throw new Exception("Attempted to register a map object to an invalid position. " + obj.name + " x: " + x + " y: " + y);
			}
			
			obj.gameObject.SetActive(true);
			obj.transform.SetParent(transform);
			// World position equals grid coordinates, which is what lets RemoveMapObject truncate
			// the transform position back to a node index.
			obj.transform.position = new Vector3(x, y, 0);
			
			if(obj.emitsLight)
			{
				lightSources.Add(obj);
			}
			
			switch(obj.objectType)
			{
				// A node holds one geometry tile. The old one goes through RemoveMapObject, which
				// deactivates it and destroys it through the node, so AddGeometryTile finds the
				// slot already empty.
				case MapObject.ObjectType.Geometry:	// Geometry Tile
					MapObject geo = GetNodeAt(x, y).geometry;
					if(geo != null)
					{
						RemoveMapObject(geo);
					}
					GetNodeAt(x, y).AddGeometryTile(obj);
					break;
					
				case MapObject.ObjectType.Miscellaneous:	// Miscellaneous Tile (Carpets, Rugs, etc)
					MapObject mis = GetNodeAt(x, y).miscellaneous;
					if(mis != null)
					{
						RemoveMapObject(mis);
					}
					GetNodeAt(x, y).AddMiscellaneousTile(obj);
					break;
					
				// Items stack: any number can share a node and none replaces another.
				case MapObject.ObjectType.Item:	// Item
					GetNodeAt(x, y).AddItem(obj.GetComponent<Item>());
					break;
					
				case MapObject.ObjectType.Actor:	// Actor
					Actor actor = obj.GetComponent<Actor>();
					// This duplicate check runs after the object was already activated, parented,
					// positioned and possibly added to lightSources.
					if(registeredActorsRef.ContainsKey(obj.gameObject.GetInstanceID()))
					{					
						throw new Exception("Attempted to register an Actor that is already registered. " + obj.name + " X: " + x + " Y: " + y);
					}
					// Registering an actor flagged as the main actor makes it Framework.MainActor.
					if(actor.isTheMainActor)
					{
						Framework.MainActor = actor;
					}
					registeredActorsRef.Add(obj.gameObject.GetInstanceID(), actor);
					
					GetNodeAt(x, y).AddActor(actor);
					// The actor's own position is what MoveActorTo, MoveActorRelative and
					// RemoveMapObject later use to find its node.
					actor.SetPosition(new Vector2(x, y));
					
					break;
					
				case MapObject.ObjectType.GeneralObject:	// General Object
					// Only one general object per node; any previous one is removed first, as with
					// geometry.
					GeneralObject genObj = GetNodeAt(x, y).generalObj;
					
					if(genObj != null)
					{
						RemoveMapObject(genObj.GetMapObject());
					}
					
					GetNodeAt(x, y).AddGeneralObject(obj.GetComponent<GeneralObject>());
					
					break;
			}
		}
		
		// Removes a map object from the map.
		public void RemoveMapObject(MapObject obj)
		{
			obj.gameObject.SetActive(false);
			obj.transform.SetParent(null);
			lightSources.Remove(obj);
			
			switch(obj.objectType)
			{
				case MapObject.ObjectType.Geometry:	// Geometry Tile
					GetNodeAt((int)obj.transform.position.x, (int)obj.transform.position.y).RemoveGeometryTile();
					break;
					
				case MapObject.ObjectType.Miscellaneous:	// Miscellaneous Tile (Carpets, Rugs, etc)
					GetNodeAt((int)obj.transform.position.x, (int)obj.transform.position.y).RemoveMiscellaneousTile();
					break;
					
				case MapObject.ObjectType.Item:	// Item
					GetNodeAt((int)obj.transform.position.x, (int)obj.transform.position.y).RemoveItem(obj.GetComponent<Item>());
					break;
					
				case MapObject.ObjectType.Actor:	// Actor
					Actor actor = obj.GetComponent<Actor>();
					if(!registeredActorsRef.ContainsKey(obj.gameObject.GetInstanceID()))
					{
						// This throw happens after the actor has already been deactivated and
						// unparented.
						throw new Exception("Attempted to remove actor that isn't registered: " + obj.name + " pos: " + actor.GetPosition());
					}
					registeredActorsRef.Remove(obj.gameObject.GetInstanceID());
					GetNodeAt((int)actor.GetPosition().x, (int)actor.GetPosition().y).RemoveActor(actor);
					break;
					
				case MapObject.ObjectType.GeneralObject:	// General Object
					GetNodeAt((int)obj.transform.position.x, (int)obj.transform.position.y).RemoveGeneralObject();
					break;
			}
		}
		
		/// <summary>
		/// Only items and actors are handled; any other type is ignored. Items are destroyed at
		/// once.
		/// </summary>
		public void DestroyMapObject(MapObject obj)
		{
			switch(obj.objectType)
			{
				case MapObject.ObjectType.Item:
					Destroy(obj.gameObject);
					break;
					
				case MapObject.ObjectType.Actor:	// Actor
					// During a game, destruction waits for the end of SimulateTurn, where losing
					// the main actor also updates turnState. In the map editor it happens
					// immediately.
					if(Framework.instance.task == Framework.Task.Game)
					{
						actorsToRemove.Add(obj.GetComponent<Actor>());
					}
					else if(Framework.instance.task == Framework.Task.MapEditor)
					{
						Destroy(obj.gameObject);
					}
					break;
			}
		}
		
		
		/*********************************************    N o d e     S t u f f   *********************************************/
		public bool IsNodeWalkable(int x, int y, bool ignoreActors=false)	// Returns true when the node is within bounds and walkable.
		{			
			// Out-of-bounds positions give false here instead of the exception that GetNodeAt
			// would throw.
			if(IsPositionOutOfBound(x, y))
			{
				return false;
			}
			
			return GetNodeAt(x, y).IsWalkable(ignoreActors);
		}
		
		public bool IsActorAt(int x, int y)	// Returns true when there is an actor at a the given x and y.
		{
			if(IsPositionOutOfBound(x, y))
			{
				return false;
			}
			
			return GetNodeAt(x, y).GetActorCount() > 0;
		}
		
		/// <summary>
		/// No bounds check of its own: GetNodeAt throws when out of bounds. Returns the node's own
		/// list rather than a copy, so changing it changes the node.
		/// </summary>
		public List<Actor> GetActorsAt(int x, int y)	
		{
			return GetNodeAt(x, y).GetActors();
		}
		
		public Actor GetActorAt(int x, int y)	// Returns the first actor at the given x and y, or null when there is none.
		{
			if(IsActorAt(x, y) == false)
			{
				return null;
			}
			
			// Index 0 is the earliest-added actor still on the node.
			return GetNodeAt(x, y).GetActor(0);
		}
		
		/// <summary>
		/// Returns the most recently added item on the node, or null when it has none.
		/// </summary>
		public Item GetItemAt(int x, int y)
		{
			if(IsPositionOutOfBound(x, y))
			{
				throw new Exception("Attempted to access an out-of-bounds Node. X: " + x + " Y: " + y);
			}
			
			return GetNodeAt(x, y).GetItem();
		}
		
		/// <summary>
		/// The bounds-checked accessor that most other methods go through.
		/// </summary>
		public MapNode GetNodeAt(int x, int y)
		{
			if(IsPositionOutOfBound(x, y))
			{
				throw new Exception("Attempted to access an out-of-bounds Node. X: " + x + " Y: " + y);
			}
			
			return nodes[x, y];
		}
		
		/*********************************************    A c t o r    S t u f f   *********************************************/
		public void MoveActorTo(Actor actor, int destX, int destY)
		{
			if(IsPositionOutOfBound(destX, destY))
			{
				throw new Exception("Attempted to move an actor out of bounds: (X: " + destX + " Y: " + destY + ")");
			}
			
			// Out-of-bounds source coordinates throw inside GetNodeAt before the null or
			// membership test is reached.
			MapNode node = GetNodeAt((int)actor.GetPosition().x, (int)actor.GetPosition().y);
			if(node == null || node.ContainsActor(actor) == false)
			{
				throw new Exception("Attempted to move unregistered actor: " + actor);
			}
			
			node.RemoveActor(actor);
			// Node membership changes immediately, but the actor is only given a destination, not
			// a new position.
			GetNodeAt(destX, destY).AddActor(actor);
			
			// Change the actor's position:
			actor.SetDestination(new Vector2(destX, destY));
		}
		
		/// <summary>
		/// The offset is added to the truncated current position: an actor at (3, 4) with offset
		/// (-1, 0) targets (2, 4).
		/// </summary>
		public void MoveActorRelative(Actor actor, int offsetX, int offsetY)
		{
			// Unlike MoveActorTo, this does no up-front membership check; an out-of-bounds
			// destination throws from GetNodeAt before the actor leaves its old node.
			int destX = (int)actor.GetPosition().x + offsetX;
			int destY = (int)actor.GetPosition().y + offsetY;
			
			MapNode node = GetNodeAt((int)actor.GetPosition().x, (int)actor.GetPosition().y);
			MapNode destNode = GetNodeAt(destX, destY);
			node.RemoveActor(actor);
			destNode.AddActor(actor);
			
			// Change the actor's position:
			actor.SetDestination(new Vector2(destX, destY));
		}
		
		/// <summary>
		/// Valid coordinates run from 0 to size minus one, so with width 10, x may be 0 through 9.
		/// </summary>
		public bool IsPositionOutOfBound(int x, int y)
		{
			return (x<0 || y<0 || x>=width || y>=height);
		}
		
		/*********************************************        Light       *********************************************/
		public void UpdateLights()
		{
			// We add this line just to make sure that the nodes are not lit no matter what.
			for(int i=0; i<width; ++i)
			{
				for(int j=0; j<height; ++j)
				{
					// Clears light IDs, accumulated color and intensity. previouslyLit is kept, so
					// a node lit on any earlier pass falls back to ambientColor instead of
					// unknownColor.
					nodes[i,j].MarkAsNonVisible();
				}
			}
			
			// Every node gets light ID 0, white, at intensity 1, so ApplyColor yields ambient*0 +
			// white*1, which is white. The early return skips the light sources entirely, so
			// visionReduction has no effect.
			if(providesSunLight)
			{
				for(int i=0; i<width; ++i)
				{
					for(int j=0; j<height; ++j)
					{
						nodes[i,j].MarkAsVisible(0, Color.white);
						nodes[i,j].ApplyColor();
					}
				}
				
				return;
			}
			
			// Dividing by 100.0f keeps this in floating point. With visionReduction 30 the factor
			// is 0.7, so a light radius of 10 reaches 7; at 100 every radius becomes 0.
			float reducedVisionPercentage = 1 - visionReduction / 100.0f;
			
			for(int i=0; i<lightSources.Count; ++i)
			{
				float calculatedLightRadius = lightSources[i].lightRadius * reducedVisionPercentage;
				
				// Actors are traced from Actor.GetPosition, other sources from their transform
				// position. Passing i as the ID lets MarkAsVisible count each source once per
				// node.
				Actor actorComp = lightSources[i].GetComponent<Actor>();
				Color currentColor = lightSources[i].lightColor;
				
				if(actorComp == null)
				{
					FOV.ComputeVisibility(ref nodes, lightSources[i].transform.position, calculatedLightRadius, currentColor, i);
				}
				else
				{
					FOV.ComputeVisibility(ref nodes, actorComp.GetPosition(), calculatedLightRadius, currentColor, i);
				}
			}
			
			// Colors are applied only after every source has added its light, so each node blends
			// all of its contributions.
			for(int i=0; i<width; ++i)
			{
				for(int j=0; j<height; ++j)
				{
					nodes[i,j].ApplyColor();
				}
			}
		}
		
		/// <summary>
		/// Scans the square of offsets from -r to r and keeps those with i²+j² ≤ r². With r = 1
		/// that leaves only the four orthogonal neighbours, since a diagonal gives 2 &gt; 1. The
		/// center is skipped, only the first actor on each node is considered, and Faction.Unknown
		/// means no faction filter.
		/// </summary>
		public List<Actor>	GetActorsWithinCircle(int centerX, int centerY, int r, Actor.Faction desiredFaction = Actor.Faction.Unknown)
		{
			Dictionary<Vector2, Actor> actors = new Dictionary<Vector2, Actor>();
			
			for(int i=-r; i<=r; ++i)
			{
				for(int j=-r; j<=r; ++j)
				{
					if(i==0 && j==0)			continue;
					
					if(i*i + j*j <= r*r)
					{
						if(centerX+i < width && centerX+i >= 0 && centerY+j < height && centerY+j >= 0)
						{
							if(!actors.ContainsKey(new Vector2(centerX+i, centerY+j)) && nodes[centerX+i,centerY+j].GetActorCount() > 0)
							{
								if(desiredFaction == Actor.Faction.Unknown)
								{
									actors.Add(new Vector2(centerX+i, centerY+j), nodes[centerX+i,centerY+j].GetActor(0));
								}
								else if(nodes[centerX+i,centerY+j].GetActor(0).faction == desiredFaction)
								{
									actors.Add(new Vector2(centerX+i, centerY+j), nodes[centerX+i,centerY+j].GetActor(0));
								}
							}
						}
					}
				}
			}
			
			List<Actor> finalResult = new List<Actor>();
			
			foreach( KeyValuePair<Vector2, Actor> entry in actors)
			{
				finalResult.Add(entry.Value);
			}
			
			return finalResult;
		}
		
		/// <summary>
		/// Same scan without the distance test, so radius 1 covers up to the eight surrounding
		/// nodes, diagonals included. The center is still excluded.
		/// </summary>
		public List<Actor>	GetActorsWithinSquare(int centerX, int centerY, int radius, Actor.Faction desiredFaction = Actor.Faction.Unknown)
		{
			Dictionary<Vector2, Actor> actors = new Dictionary<Vector2, Actor>();
			
			for(int i=-radius; i<=radius; ++i)
			{
				for(int j=-radius; j<=radius; ++j)
				{
					if(i==0 && j==0)			continue;
					
					if(centerX+i < width && centerX+i >= 0 && centerY+j < height && centerY+j >= 0)
					{
						if(!actors.ContainsKey(new Vector2(centerX+i, centerY+j)) && nodes[centerX+i,centerY+j].GetActorCount() > 0)
						{
							if(desiredFaction == Actor.Faction.Unknown)
							{
								actors.Add(new Vector2(centerX+i, centerY+j), nodes[centerX+i,centerY+j].GetActor(0));
							}
							else if(nodes[centerX+i,centerY+j].GetActor(0).faction == desiredFaction)
							{
								actors.Add(new Vector2(centerX+i, centerY+j), nodes[centerX+i,centerY+j].GetActor(0));
							}
						}
					}
				}
			}
			
			List<Actor> finalResult = new List<Actor>();
			
			foreach( KeyValuePair<Vector2, Actor> entry in actors)
			{
				finalResult.Add(entry.Value);
			}
			
			return finalResult;
		}
		
		public bool HasFOV(Vector2 from, Vector2 to, bool allowOnActor, bool allowBehindActor, bool allowBehindSolidGeography)
		{
			return FOV.HasFOV(ref nodes, from, to, allowOnActor, allowBehindActor, allowBehindSolidGeography);
		}
		
		/// <summary>
		/// Order matters: clear the delegate, perform the turn, fire the delegate, then destroy
		/// queued actors, so destroyed actors still exist while the turn and its callbacks run.
		/// </summary>
		public void SimulateTurn()
		{
			delegateOnTurnEnd = null;
			
			turnState = turnBasedSystem.Perform();
			
			if(delegateOnTurnEnd != null)
			{
				delegateOnTurnEnd();
			}
			
			for(int i=0; i<actorsToRemove.Count; ++i)
			{
				Actor actor = actorsToRemove[i];
				
				// Losing the main actor clears Framework.MainActor and overrides the state
				// returned by Perform. It also unparents the main camera so it is not destroyed
				// with the actor's GameObject if it was a child.
				if(actor.isTheMainActor)
				{
					Framework.MainActor = null;
					turnState = TurnBasedSystem.TurnState.MainActorDestroyed;
					Framework.mainCamera.transform.SetParent(null);
				}
				Destroy(actor.gameObject);
			}
			actorsToRemove.Clear();
		}
		
		
		/// <summary>
		/// Writes eight header lines in the exact order LoadFromText reads them: bools via ToString
		/// ("True"/"False") and colors as four space-separated floats. Then, for each node in
		/// x-major order, it writes one Serialize line per geometry, miscellaneous tile, general
		/// object and item. Actors come last from registeredActorsRef. Each object line must match
		/// the shape ParseTextLine expects.
		/// </summary>
		public void SaveToText(Framework.LoadStyle loadStyle, System.IO.StreamWriter writer)
		{
			writer.WriteLine(this.name);					// map Name
			writer.WriteLine(width);						// map width
			writer.WriteLine(height);						// map height
			writer.WriteLine(providesSunLight);				// does provide sun light?
			writer.WriteLine(hideUnlitActors);				// hide unlit actors?
			writer.WriteLine(visionReduction);				// vision reduction
			writer.WriteLine(ambientColor.r + " " + ambientColor.g + " " + ambientColor.b + " " + ambientColor.a);		// ambient color
			writer.WriteLine(unknownColor.r + " " + unknownColor.g + " " + unknownColor.b + " " + unknownColor.a);		// unknown color
			
			for(int i=0; i<width; ++i)
			{
				for(int j=0; j<height; ++j)
				{
					MapNode node = nodes[i,j];
					
					if(node.geometry != null)
					{
						writer.WriteLine(node.geometry.Serialize(loadStyle));
					}
					
					if(node.miscellaneous != null)
					{
						writer.WriteLine(node.miscellaneous.Serialize(loadStyle));
					}
					
					if(node.generalObj != null)
					{
						writer.WriteLine(node.generalObj.Serialize(loadStyle));
					}
					
					for(int k=0; k<node.items.Count; ++k)
					{
						writer.WriteLine(node.items[k].GetMapObject().Serialize(loadStyle));
					}
				}
			}
			
			foreach( KeyValuePair<int, Actor> entry in registeredActorsRef)
			{
				writer.WriteLine(entry.Value.Serialize(loadStyle));
			}
		}
		
		public void LoadFromText(System.IO.StringReader reader)
		{
			// The width, height and vision lines keep their previous value when they fail to
			// parse.
			this.name = reader.ReadLine();
			int tempInt = 0;
			if(int.TryParse(reader.ReadLine(), out tempInt))					width = tempInt;
			if(int.TryParse(reader.ReadLine(), out tempInt))					height = tempInt;
			// Anything other than exactly "True" reads as false.
			providesSunLight = ((reader.ReadLine()) == "True");
			hideUnlitActors = ((reader.ReadLine()) == "True");
			if(int.TryParse(reader.ReadLine(), out tempInt))					visionReduction = tempInt;
			
			
			float tempFloat = 0;
			// Each color line needs at least four space-separated tokens, or indexing throws. A
			// token that fails to parse leaves that channel unchanged.
			string[] values = reader.ReadLine().Split(' ');
			if(float.TryParse(values[0], out tempFloat))						ambientColor.r = tempFloat;
			if(float.TryParse(values[1], out tempFloat))						ambientColor.g = tempFloat;
			if(float.TryParse(values[2], out tempFloat))						ambientColor.b = tempFloat;
			if(float.TryParse(values[3], out tempFloat))						ambientColor.a = tempFloat;
			
			string[] values2 = reader.ReadLine().Split(' ');
			if(float.TryParse(values2[0], out tempFloat))						unknownColor.r = tempFloat;
			if(float.TryParse(values2[1], out tempFloat))						unknownColor.g = tempFloat;
			if(float.TryParse(values2[2], out tempFloat))						unknownColor.b = tempFloat;
			if(float.TryParse(values2[3], out tempFloat))						unknownColor.a = tempFloat;
			
			// Must come after the size is read and before any object line, so objects are created
			// into a grid of the loaded size.
			Initialize();
			
			
			string stringLine;
			
			while((stringLine = reader.ReadLine()) != null)
			{
				string mapObjectType;
				string prefabName;
				int x, y;
				
				ParseTextLine(stringLine, out mapObjectType, out prefabName, out x, out y);
				
				// Dispatches on the three-letter prefix; lines with any other prefix are skipped.
				// "tel" lines become GeneralObjects, and actors additionally receive this map in
				// Deserialize.
				switch(mapObjectType)
				{
					case "geo":
						Framework.CreateMapObject(MapObject.ObjectType.Geometry, prefabName, x, y, this).Deserialize(Framework.LoadStyle.Resources, stringLine);
						break;
						
					case "mis":
						Framework.CreateMapObject(MapObject.ObjectType.Miscellaneous, prefabName, x, y, this).Deserialize(Framework.LoadStyle.Resources, stringLine);
						break;
						
					case "itm":
						Framework.CreateMapObject(MapObject.ObjectType.Item, prefabName, x, y, this).Deserialize(Framework.LoadStyle.Resources, stringLine);
						break;
						
					case "act":
						Framework.CreateMapObject<Actor>(MapObject.ObjectType.Actor, prefabName, x, y, this).Deserialize(Framework.LoadStyle.Resources, stringLine, this);
						break;
						
					case "tel":
						Framework.CreateMapObject<GeneralObject>(MapObject.ObjectType.GeneralObject, prefabName, x, y, this).Deserialize(Framework.LoadStyle.Resources, stringLine);
						break;
				}
			}
		}
		
		// Loading from our own path. (persistent data path)
		public void LoadFromText(System.IO.StreamReader reader)
		{
			// Parses the same format as the StringReader overload; only the LoadStyle given to
			// Deserialize differs.
			this.name = reader.ReadLine();
			int tempInt = 0;
			if(int.TryParse(reader.ReadLine(), out tempInt))					width = tempInt;
			if(int.TryParse(reader.ReadLine(), out tempInt))					height = tempInt;
			providesSunLight = ((reader.ReadLine()) == "True");
			hideUnlitActors = ((reader.ReadLine()) == "True");
			if(int.TryParse(reader.ReadLine(), out tempInt))					visionReduction = tempInt;
			
			
			float tempFloat = 0;
			string[] values = reader.ReadLine().Split(' ');
			if(float.TryParse(values[0], out tempFloat))						ambientColor.r = tempFloat;
			if(float.TryParse(values[1], out tempFloat))						ambientColor.g = tempFloat;
			if(float.TryParse(values[2], out tempFloat))						ambientColor.b = tempFloat;
			if(float.TryParse(values[3], out tempFloat))						ambientColor.a = tempFloat;
			
			string[] values2 = reader.ReadLine().Split(' ');
			if(float.TryParse(values2[0], out tempFloat))						unknownColor.r = tempFloat;
			if(float.TryParse(values2[1], out tempFloat))						unknownColor.g = tempFloat;
			if(float.TryParse(values2[2], out tempFloat))						unknownColor.b = tempFloat;
			if(float.TryParse(values2[3], out tempFloat))						unknownColor.a = tempFloat;
			
			Initialize();
			
			string stringLine;
			
			while((stringLine = reader.ReadLine()) != null)
			{
				string mapObjectType;
				string prefabName;
				int x, y;
				
				ParseTextLine(stringLine, out mapObjectType, out prefabName, out x, out y);
				
				switch(mapObjectType)
				{
					case "geo":
						Framework.CreateMapObject(MapObject.ObjectType.Geometry, prefabName, x, y, this).Deserialize(Framework.LoadStyle.PersistentPath, stringLine);
						break;
						
					case "mis":
						Framework.CreateMapObject(MapObject.ObjectType.Miscellaneous, prefabName, x, y, this).Deserialize(Framework.LoadStyle.PersistentPath, stringLine);
						break;
						
					case "itm":
						Framework.CreateMapObject(MapObject.ObjectType.Item, prefabName, x, y, this).Deserialize(Framework.LoadStyle.PersistentPath, stringLine);
						break;
						
					case "act":
						Framework.CreateMapObject<Actor>(MapObject.ObjectType.Actor, prefabName, x, y, this).Deserialize(Framework.LoadStyle.PersistentPath, stringLine, this);
						break;
						
					case "tel":
						Framework.CreateMapObject<GeneralObject>(MapObject.ObjectType.GeneralObject, prefabName, x, y, this).Deserialize(Framework.LoadStyle.PersistentPath, stringLine);
						break;
				}
			}
		}
		
		/// <summary>
		/// For a line such as "geo(Floor) 3 5 …" this yields type "geo", prefab "Floor", x = 3 and
		/// y = 5. Substring(close + 2) skips the parenthesis and one separator, and any further
		/// tokens are ignored here. A line shorter than three characters, or coordinates that are
		/// not integers, throws.
		/// </summary>
		public static void ParseTextLine(string line, out string mapObjectType, out string prefabName, out int x, out int y)
		{
			mapObjectType = line.Substring(0, 3);
			
			int indexOfFirstParanthesis = line.IndexOf('(');
			int indexOfSecondParanthesis = line.IndexOf(')');
			
			prefabName = line.Substring(indexOfFirstParanthesis + 1, indexOfSecondParanthesis - indexOfFirstParanthesis - 1);
			
			string[] values = line.Substring(indexOfSecondParanthesis + 2).Split(' ');
			
			x = Int32.Parse(values[0]);
			y = Int32.Parse(values[1]);
		}
		
	}
}
