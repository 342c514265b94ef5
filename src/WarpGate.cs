/*
 * Shows the current party at a warp gate and opens the play prompt when the gate is clicked.
 * RefreshWarp walks the four party slots in order. Empty slots hide their animation and free-buff
 * icon. Filled slots get a new aura, sprite and animation frames for their hero class, and their
 * free-buff icon follows the saved game's availability.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WarpGate : MonoBehaviour
{
    public List<SpriteAnimation> SpriteAnimations;
    public List<SpriteRenderer> heroSprites;
    public GameObject warpParticle;
    
    private bool enableTouch;

    public List<GameObject> freeBuffEffects;

    /// <summary>
    /// One aura per party slot, starting null so the first refresh creates them.
    /// </summary>
    private List<UniverseAura> auraEffects = new List<UniverseAura>{null, null, null, null};

    /// <summary>
    /// Stores the flag; the click handler never reads it.
    /// </summary>
    public void SetEnableTouch(bool enable)
    {
        enableTouch = enable;
    }

    public void RefreshWarp()
    {
        bool showFreeBuffIcon = GameDataManager.Instance.GetNewSavedGame().IsFreeBuffAvailable();
        var savedGame = GameDataManager.Instance.GetNewSavedGame();
        for (int i = 0; i != 4; i++)
        {
            var heroClass = savedGame.GetHeroClassFromPartyIndex(i);
            SpriteAnimation spriteAnimation = this.SpriteAnimations[i];
            if (heroClass.Equals(GameContants.HeroClass.None.Value))
            {
                spriteAnimation.gameObject.SetActive(false);
                freeBuffEffects[i].SetActive(false);
            }
            else
            {
                // An existing aura is destroyed at once before its replacement is created, so each
                // slot keeps exactly one aura.
                if (auraEffects[i] == null)
                {
                    UniverseAura universeAura = AuraManager.Instance.CreateAura(heroSprites[i], heroClass);
                    auraEffects[i] = universeAura;
                }
                else
                {
                    DestroyImmediate(auraEffects[i].gameObject);
                    UniverseAura universeAura = AuraManager.Instance.CreateAura(heroSprites[i], heroClass);
                    auraEffects[i] = universeAura;
                }
                warpParticle.SetActive(true);
                heroSprites[i].sprite = GameManager.Instance.GetHeroSprite(heroClass)[0];
                spriteAnimation.sprites = GameManager.Instance.GetHeroSprite(heroClass);
                freeBuffEffects[i].SetActive(showFreeBuffIcon);
                spriteAnimation.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs every frame while the pointer is over the gate's collider; presses over UI are ignored,
    /// and a left-button press opens the prompt.
    /// </summary>
    private void OnMouseOver()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            GameManager.Instance.GetCurrentScreen<PartyScreen>().OpenPromptPlayPanel();
        }
    }
}
