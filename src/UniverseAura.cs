/*
 * Particle aura driven by the save's current universe: hidden in universe 1, otherwise shown with
 * an emission rate of 800 per universe. The attach methods parent the aura under a unit or sprite,
 * point the particle source at that sprite renderer, then refresh.
 */
using UnityEngine;

public class UniverseAura : MonoBehaviour 
{
    [SerializeField]
    private SpriteToParticlesAsset.SpriteToParticles spriteToParticle;

    void Start () 
    {
        ResetAura();
    }

    public void ResetAura()
    {
        int universe = GameDataManager.Instance.GetNewSavedGame().currentUniverse;
        if (universe == 1)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            // For example, universe 3 gives 3 × 800 = 2400.
            spriteToParticle.EmissionRate = universe * 800;
        }
    }

    public void AttachToUnit(Unit unit)
    {
        transform.SetParent(unit.transform);
        unit.SetUniverseAura(this);

        SpriteRenderer spriteRenderer = unit.gameObject.GetComponent<SpriteRenderer>();
        // Logs True when the unit has no SpriteRenderer.
        Debug.Log("renderer: " + (spriteRenderer == null));
        spriteToParticle.spriteRenderer = spriteRenderer;
        spriteToParticle.SetSpriteRenderer(spriteRenderer);

        ResetAura();
    }

    public void AttachToSpriteRender(SpriteRenderer spriteRenderer)
    {
        transform.SetParent(spriteRenderer.gameObject.transform);
        spriteToParticle.spriteRenderer = spriteRenderer;
        spriteToParticle.SetSpriteRenderer(spriteRenderer);
        ResetAura();
    }

    public void SetSpriteRenderer(SpriteRenderer spriteRenderer)
    {
        spriteToParticle.spriteRenderer = spriteRenderer;
    }

    public void SetEmissionRate(int emissionRate)
    {
        spriteToParticle.EmissionRate = emissionRate;
    }
}
