/*
 * Holds one grid cell's contents: at most one geometry tile, miscellaneous tile and general
 * object, plus lists of actors and items. It answers walkability and vision-blocking queries over
 * that contents. Lighting follows a fixed cycle of MarkAsNonVisible, then MarkAsVisible once per
 * light hit, then ApplyColor, which blends the hits into a single color and pushes it to every
 * object here. Ambient color, unknown color and the hide-unlit flag are read from Framework.map.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvavel
{
	[System.Serializable]
	public class MapNode
	{
		public MapObject geometry;
		public MapObject miscellaneous;
		public List<Actor> actors = new List<Actor>();
		public List<Item> items = new List<Item>();
		public GeneralObject generalObj;
		
		/// <summary>
		/// Set by the first MarkAsVisible and never reset in this class, so a node stays
		/// "remembered" once it has been lit.
		/// </summary>
		private bool previouslyLit;
		
		private bool markedAsVisible;
		/// <summary>
		/// Stops a light source from adding its contribution twice to this node in one pass.
		/// </summary>
		private List<int> lightIDs = new List<int>();
		
		// These next few variables are used to determine the light color of the node.
		private float lightCount;
		/// <summary>
		/// lightCount holds the sum of intensities and this field holds the strongest one; both are
		/// used by ApplyColor.
		/// </summary>
		private float highestLightIntensity;
		private Color avgColor;
		
		/// <summary>
		/// Tiles, items and the general object are destroyed; actors are only dropped from the
		/// list.
		/// </summary>
		public void Destroy()
		{
			if(geometry != null)
			{
				GameObject.Destroy(geometry.gameObject);
			}
			
			if(miscellaneous != null)
			{
				GameObject.Destroy(miscellaneous.gameObject);
			}
			
			actors.Clear();
			
			for(int i=0; i<items.Count; ++i)
			{
				GameObject.Destroy(items[i].gameObject);
			}
			
			if(generalObj != null)
			{
				GameObject.Destroy(generalObj.gameObject);
			}
		}
		
		public void AddActor(Actor actor)
		{
			actors.Add(actor);
		}
		
		public void RemoveActor(Actor actor)
		{
			actors.Remove(actor);
		}
		
		/// <summary>
		/// Pops the most recently added actor, or returns null when there are none.
		/// </summary>
		public Actor RemoveActor()
		{
			if(actors.Count == 0)	return null;
			
			Actor act = actors[actors.Count-1];
			actors.Remove(act);
			
			return act;
		}
		
		/// <summary>
		/// Destroys the tile's GameObject rather than just detaching it.
		/// </summary>
		public void RemoveGeometryTile()
		{
			if(geometry != null)
			{
				GameObject.Destroy(geometry.gameObject);
				geometry = null;
			}
		}
		
		public void RemoveMiscellaneousTile()
		{
			if(miscellaneous != null)
			{
				GameObject.Destroy(miscellaneous.gameObject);
				miscellaneous = null;
			}
		}
		
		public void RemoveGeneralObject()
		{
			if(generalObj != null)
			{
				GameObject.Destroy(generalObj.gameObject);
				generalObj = null;
			}
		}
		
		/// <summary>
		/// Any existing tile is destroyed first.
		/// </summary>
		public void AddGeometryTile(MapObject geometry)
		{
			RemoveGeometryTile();
			this.geometry = geometry;
		}
		
		public void AddMiscellaneousTile(MapObject miscellaneous)
		{
			RemoveMiscellaneousTile();
			this.miscellaneous = miscellaneous;
		}
		
		/// <summary>
		/// Unlike the tile setters, this does not remove an existing general object;
		/// Map.RegisterMapObject removes it before calling this.
		/// </summary>
		public void AddGeneralObject(GeneralObject generalObj)
		{
			this.generalObj = generalObj;
		}
		
		public bool ContainsActor(Actor actor)
		{
			return actors.Contains(actor);
		}
		
		public List<Actor> GetActors()
		{
			return actors;
		}
		
		public Actor GetActor(int index)
		{
			return actors[index];
		}
		
		public int GetActorCount()
		{
			return actors.Count;
		}
		
		public int GetItemCount()
		{
			return items.Count;
		}
		
		public void AddItem(Item itemToAdd)
		{
			items.Add(itemToAdd);
		}
		
		/// <summary>
		/// The item is unparented, not destroyed.
		/// </summary>
		public void RemoveItem(Item itemToRemove)
		{
			items.Remove(itemToRemove);
			itemToRemove.transform.SetParent(null);
		}
		
		public Item GetItem()
		{
			if(items.Count == 0)
			{
				return null;
			}
			
			return items[items.Count-1];
		}
		
		/// <summary>
		/// Takes from the opposite end to GetItem: with items [a, b, c], GetItem returns c while
		/// this removes a.
		/// </summary>
		public Item RemoveItem()
		{
			if(items.Count == 0)
			{
				return null;
			}
			
			Item itemToRemove = items[0];
			items.Remove(itemToRemove);
			itemToRemove.transform.SetParent(null);
			
			return itemToRemove;
		}
		
		/// <summary>
		/// Expects a geometry tile, since geometry is dereferenced without a null check. Items are
		/// always checked; only miscellaneous, general object and actor checks can be skipped.
		/// </summary>
		public bool IsWalkable(bool ignoreActors = false, bool ignoreMiscellaneous = false, bool ignoreGeneralObject = false)
		{
			if(geometry.isSolid)
			{
				return false;
			}
			
			if(!ignoreMiscellaneous)
			{
				if(miscellaneous != null)
				{
					if(miscellaneous.isSolid)
					{
						return false;
					}
				}
			}
			
			if(!ignoreGeneralObject)
			{
				if(generalObj != null)
				{
					if(generalObj.GetMapObject().isSolid)
					{
						return false;
					}
				}
			}
			
			if(!ignoreActors)
			{
				for(int i=0; i<actors.Count; ++i)
				{
					if(actors[i].GetMapObject().isSolid)
					{
						return false;
					}
				}
			}
			
			for(int i=0; i<items.Count; ++i)
			{
				if(items[i].GetMapObject().isSolid)
				{
					return false;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Any vision-blocking object makes the node not visible. An empty node, with no geometry,
		/// is visible.
		/// </summary>
		public bool CanBeVisible()
		{
			if(geometry != null)
			{
				if(geometry.blocksVision)
				{
					return false;
				}
			}
			
			if(miscellaneous != null)
			{
				if(miscellaneous.blocksVision)
				{
					return false;
				}
			}
			
			for(int i=0; i<actors.Count; ++i)
			{
				if(actors[i].GetMapObject().blocksVision)
				{
					return false;
				}
			}
			
			for(int i=0; i<items.Count; ++i)
			{
				if(items[i].GetMapObject().blocksVision)
				{
					return false;
				}
			}
			
			if(generalObj != null)
			{
				if(generalObj.GetMapObject().blocksVision)
				{
					return false;
				}
			}
			
			return true;
		}
		
		public void MarkAsNonVisible()
		{
			markedAsVisible = false;
			highestLightIntensity = 0;
			
			avgColor = Color.black;
			lightCount = 0f;
			
			lightIDs.Clear();
		}
		
		public void MarkAsVisible(int lightID, Color desiredColor, float lightIntensity=1.0f)
		{
			previouslyLit = true;
			
			markedAsVisible = true;
			
			// The visibility flags are set even for a repeated ID; only the accumulation is
			// skipped.
			if(lightIDs.Contains(lightID))			return;
			
			lightIDs.Add(lightID);
			
			if(lightIntensity > highestLightIntensity)
			{
				highestLightIntensity = lightIntensity;
			}
			
			// Builds a weighted sum that ApplyColor divides by lightCount.
			avgColor += (desiredColor * lightIntensity);
			lightCount += lightIntensity;
		}
		
		/// <summary>
		/// A visible node gets ambient*(1 - highest) + average light*highest. For a single red
		/// light at 0.4 this gives ambient*0.6 + red*0.4. With all intensities at zero, the
		/// lightCount guard below avoids dividing by zero and the result is plain ambient.
		/// </summary>
		public void ApplyColor()
		{
			Color col;
			
			if(markedAsVisible == false)
			{
				if(previouslyLit == true)
				{
					col = Framework.map.ambientColor;
				}
				else
				{
					col = Framework.map.unknownColor;
				}
			}
			else
			{
				if(lightCount == 0f)
				{
					lightCount = 1f;
				}
				
				
				float inverseHighestLight = 1 - highestLightIntensity;
				
				col = Framework.map.ambientColor * inverseHighestLight + (avgColor / lightCount) * highestLightIntensity;
			}
			
			if(geometry != null)
			{
				geometry.SetColor(col);
			}
			
			if(miscellaneous != null)
			{
				miscellaneous.SetColor(col);
			}
			
			if(generalObj != null)
			{
				generalObj.GetMapObject().SetColor(col);
			}
			
			for(int i=0; i<actors.Count; ++i)
			{
				if(markedAsVisible == true)
				{
					actors[i].GetMapObject().SetColor(col);
				}
				else
				{
					// Actors are hidden with Color.clear only on non-visible nodes and only when
					// the map asks for it.
					if(Framework.map.hideUnlitActors == true)
					{
						actors[i].GetMapObject().SetColor(Color.clear);
					}
					else
					{
						actors[i].GetMapObject().SetColor(col);
					}
				}
			}
			
			for(int i=0; i<items.Count; ++i)
			{
				items[i].GetMapObject().SetColor(col);
			}
		}
	}
}
