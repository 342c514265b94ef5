/*
 * Lets the player name a hero of a given class and keeps the create button usable only while a
 * name is entered. Start rebinds the name field's end-of-edit event to LockInput and then calls
 * UpdateUnlock.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroCreationPanel : MonoBehaviour
{
    public string heroClass;
    public Text heroClassText;
    public Text heroDescriptionText;
    public Image heroImage;
    public ImageAnimation imageAnimation;

    public _2dxFX_Color unlockColor;

    public InputField enterNameTextField;
    public Button createButton;

    public Button coinUnlockButton;
    public Button crystalUnlockButton;

    void Start() {
        // Clearing the listeners first stops a repeated Start from stacking duplicate handlers.
        enterNameTextField.onEndEdit.RemoveAllListeners();
        enterNameTextField.onEndEdit.AddListener( delegate{ LockInput(enterNameTextField); });
        UpdateUnlock();
    }

    /// <summary>
    /// This runs on end of edit, not on every keystroke. Any non-empty text enables the create
    /// button, and empty text disables it.
    /// </summary>
    void LockInput(InputField input) {
        if (input.text.Length > 0) {
            Debug.Log("Text has been entered");
            if (!createButton.interactable) {
                createButton.interactable = true;
            }
        }
        else if (input.text.Length == 0) {
            Debug.Log("Main Input Empty");
            createButton.interactable = false;
        }
    }

    public void UpdateUnlock() {
    }

    public void CreateHero() {
    }
}
