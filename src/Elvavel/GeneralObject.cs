/*
 * Stores the settings of a teleport object and turns them into text for a saved map line, then
 * reads them back. Serialize appends the tokens after its MapObject's text: load option, map ID,
 * randomize flag, spawn x, spawn y. Deserialize reads them back in that same order.
 */
namespace Elvavel {
	using UnityEngine;

	[AddComponentMenu( "Scripts/Elvavel/GeneralObject/GeneralObject" )]
	[RequireComponent( typeof( MapObject ) )]
	public class GeneralObject : MonoBehaviour {
		public enum Behaviour { Teleport, YourBehaviourHere, AndHere }
		public enum Teleport_MapLoadOption { Next, Previous, Explicit, Same }

		public Behaviour behaviour;
		public Teleport_MapLoadOption teleport_mapLoadOption;
		public int teleport_loadMapID;
		public bool teleport_randomizeSpawnPosition;
		[Tooltip("Position to spawn the actor that interacted with this teleport. Only used if 'randomizeSpawnPosition' is false.")]
		public Vector2 teleport_spawnPosition;
		private MapObject mapObjectRef;

		/// <summary>
		/// Looks up the MapObject on first use and caches it for later calls.
		/// </summary>
		public MapObject GetMapObject() {
			if( mapObjectRef == null ) {
				mapObjectRef = GetComponent<MapObject>();
			}
			return mapObjectRef;
		}

		/// <summary>
		/// Only one option test matches, so exactly one option word is written. For example, Next,
		/// map ID 3, not randomized, spawn (2.7, 5) gives "Next 3 False 2 5 " before the bar,
		/// because the cast truncates the coordinates.
		/// </summary>
		public string Serialize( Framework.LoadStyle loadStyle ) {
			string mapObjProps = GetMapObject().Serialize( loadStyle );
			string generalObjProps = string.Empty;
			generalObjProps += teleport_mapLoadOption == Teleport_MapLoadOption.Explicit ? "Explicit " : string.Empty;
			generalObjProps += teleport_mapLoadOption == Teleport_MapLoadOption.Next ? "Next " : string.Empty;
			generalObjProps += teleport_mapLoadOption == Teleport_MapLoadOption.Previous ? "Previous " : string.Empty;
			generalObjProps += teleport_mapLoadOption == Teleport_MapLoadOption.Same ? "Same " : string.Empty;
			generalObjProps += string.Empty + teleport_loadMapID + " ";
			generalObjProps += ( teleport_randomizeSpawnPosition ? "True" : "False" ) + " ";
			generalObjProps += string.Empty;
			generalObjProps += ( int )teleport_spawnPosition.x + " " + ( int )teleport_spawnPosition.y + " ";

			return mapObjProps + generalObjProps + " | ";
		}

		public void Deserialize( Framework.LoadStyle loadStyle, string fileLine ) {
			GetMapObject().Deserialize( loadStyle, fileLine );
			// Reads the third '|'-separated field, which assumes the MapObject text fills the
			// first two. Trim drops the spaces around the bar.
			string generalObjProps = fileLine.Split( '|' )[2].Trim();
			string[] properties = generalObjProps.Split( ' ' );
			// If the option word is not recognized, the current option is left unchanged.
			if( properties[0] == "Explicit" ) teleport_mapLoadOption = Teleport_MapLoadOption.Explicit;
			if( properties[0] == "Next" ) teleport_mapLoadOption = Teleport_MapLoadOption.Next;
			if( properties[0] == "Previous" ) teleport_mapLoadOption = Teleport_MapLoadOption.Previous;
			if( properties[0] == "Same" ) teleport_mapLoadOption = Teleport_MapLoadOption.Same;
			teleport_loadMapID = int.Parse( properties[1] );
			teleport_randomizeSpawnPosition = properties[2] == "True";
			teleport_spawnPosition.x = int.Parse( properties[3] );
			teleport_spawnPosition.y = int.Parse( properties[4] );
		}
	}
}
