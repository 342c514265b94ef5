/*
 * Holds one loading-screen tip as a sprite and a text set in the Inspector.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class TutorialTemplate : MonoBehaviour {
    [SerializeField] private Sprite icon;
    [SerializeField] private string tutorialText;

    public Sprite GetIcon() {
        return icon;
    }

    public string GetTutorialText() {
        // Regex.Unescape turns escape sequences typed as text, such as \n, into real characters.
        return Regex.Unescape(tutorialText);
    }
}
