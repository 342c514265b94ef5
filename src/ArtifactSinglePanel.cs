using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Artifact panel with no behaviour yet.
/// </summary>
public class ArtifactSinglePanel : MonoBehaviour {
    
    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}
