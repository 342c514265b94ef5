/*
 * Base for UI screens: caches its RectTransform in Awake so GameManager can parent it right after
 * instantiation, and calls the overridable SetupTopPanel from Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameScreen : MonoBehaviour {
    [HideInInspector]
    public RectTransform UI;

    // Handed on by GameManager.LoadUI.
    [HideInInspector]
    public MainMenuTopPanel mainMenuTopPanel;

    private void Awake() {
        UI = GetComponent<RectTransform>();
    }

    protected virtual void Start() {
        SetupTopPanel();
    }

    public virtual void SetupTopPanel() {
        
    }

    public bool HasUI() {
        return UI != null;
    }
}
