using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dungeon panel with no behaviour of its own.
/// </summary>
public class DungeonPanel : MonoBehaviour {
    
    // Start is called before the first frame update
    void Start() {
        
    }
}
