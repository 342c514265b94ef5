using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;

namespace Elvavel
{
    /// <summary>
    /// A map object's type decides the three-letter tag written by Serialize; Actor objects must
    /// also carry an Actor component or Serialize fails.
    /// </summary>
    [AddComponentMenu("Scripts/Elvavel/Map/MapObject")]
    [RequireComponent(typeof(SpriteRenderer))]
	public class MapObject : MonoBehaviour
    {
        // Public -------------------------------------------------------------------
        public enum ObjectType
        {
            Geometry,       // Walls, floors
            Miscellaneous,  // Trees, trashcans, doors, other decorations
            Actor,          // Objects with script logic capability
            Item,           // Objects with script logic capability, that can also be picked up
            GeneralObject   // Objects with script logic capability, but cannot be physically interacted with by units
        }
        // Object type of this map object
        public ObjectType objectType;

        // Whether or not this mapObject is solid. Value is often used for pathfinding and vision detection.
        [Tooltip("Whether or not this mapObject is solid. Value is often used for pathfinding and vision detection.")]
        public bool isSolid;
        // Whether or not this map object emits light. Used when rendering the map.
        [Tooltip("Whether or not this map object emits light. Used when rendering the map.")]
        public bool emitsLight;
        // Whether or not this map object blocks the vision of others. Used when calculating light and FOV.
        [Tooltip("Whether or not this map object blocks the vision of others. Used when calculating light and FOV.")]
        public bool blocksVision;
        // Represents how many tiles this map object can light up around it. 1 unit represents 1 tile. Value is ignored when 'emitsLight' is false.
        [Tooltip("Represents how many tiles this map object can light up around it. 1 unit represents 1 tile. Value is ignored when 'emitsLight' is false.")]
        public int lightRadius;
        // Represents the RGBA components of the light color emitted by this object.
        public Color lightColor = Color.white;

        // Scripts that may be attached to this map object
        public ELVAVEL_ScriptObject scriptObject = new ELVAVEL_ScriptObject();


        // Private ------------------------------------------------------------------
        private SpriteRenderer spriteRendererRef;


        // -------------------------------------------------------------------
        void Awake()
        {
            // Cached here because SetColor can run before Start; Awake runs first, so the
            // reference is set by then.
            spriteRendererRef = GetComponent<SpriteRenderer>();
        }

        // Script init
        void Start()
        {
            // Initialize only if something else has not already done it, so OnCreated below always
            // finds an initialized script object.
            if (!scriptObject.Initialized)
                scriptObject.Initialize(this);

            scriptObject.CallScript("OnCreated");
        }


        // Changes the color of this map object
        public void SetColor(Color color)
        {
            spriteRendererRef.color = color;
        }

        // Serializes this map object in string format
        public string Serialize(Framework.LoadStyle loadStyle)
        {
            string type = string.Empty;
            // The name goes in parentheses so a name that contains spaces still forms one readable
            // token.
            string name = "(" + this.name + ")";
            // Casting truncates toward zero, so 3.9 becomes 3 and -0.5 becomes 0; positions are
            // expected to sit on whole tiles.
            int posX = (int)transform.position.x;
            int posY = (int)transform.position.y;

            float lR = lightColor.r;
            float lG = lightColor.g;
            float lB = lightColor.b;
            float lA = lightColor.a;
            switch (objectType)
            {
                case ObjectType.Geometry:       type = "geo"; break;
                case ObjectType.Miscellaneous:  type = "mis"; break;
                case ObjectType.Actor:          type = "act";
                        // Actors save the position the Actor reports instead of the transform's,
                        // because the two may differ while an actor is moving.
                        posX = (int)GetComponent<Actor>().GetPosition().x;
                        posY = (int)GetComponent<Actor>().GetPosition().y;
                        break;
                case ObjectType.Item:           type = "itm"; break;
                case ObjectType.GeneralObject:  type = "tel"; break;
            }

            // Line layout: "type (name) x y | r g b a radius | ", for example "geo (Wall) 4 7 | 1
            // 1 1 1 0 | ". Deserialize reads only the second field, between the first two bars.
            return type + " " + name + " " + posX + " " + posY + 
                    " | " + lR + " " + lG + " " + lB + " " + lA + " " + lightRadius + " | ";
        }

        // Loads this map object from data given in string format
        public void Deserialize(Framework.LoadStyle loadStyle, string fileLine)
        {
            // light color & light radius
            string lightData = fileLine.Split('|')[1].Trim();
            // Reads exactly five values in order r, g, b, a, radius; a missing or non-numeric
            // value throws. float.Parse uses the current culture, as the float-to-string
            // conversion in Serialize does.
            string[] lightArray = lightData.Split(' ');
            float lR = float.Parse(lightArray[0]);
            float lG = float.Parse(lightArray[1]);
            float lB = float.Parse(lightArray[2]);
            float lA = float.Parse(lightArray[3]);
            lightRadius = int.Parse(lightArray[4]);
            lightColor = new Color(lR, lG, lB, lA);
        }
    }
}
