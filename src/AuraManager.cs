/*
 * Keeps one persistent manager that spawns aura prefabs by key and attaches each new aura to a
 * unit or to a sprite renderer. Both CreateAura overloads go through InstantiateAura, which looks
 * the prefab up in the serialized dictionary, instantiates it and returns its UniverseAura
 * component, then call the matching attach method.
 */
using UnityEngine;

public class AuraManager : MonoBehaviour
{
    [HideInInspector]
    public static AuraManager Instance;

    [SerializeField]
    private ObjectDictionary universeAura;

    /// <summary>
    /// A later copy destroys its own object and returns before DontDestroyOnLoad, so only the first
    /// copy keeps its root alive across scene loads.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(transform.root.gameObject);
    }

    private UniverseAura InstantiateAura(string unitKey)
    {
        GameObject auraPrefab = this.universeAura[unitKey] as GameObject;
        GameObject auraGameObject = Instantiate(auraPrefab);

        UniverseAura universeAura = auraGameObject.GetComponent<UniverseAura>();
        return universeAura;
    }

    public UniverseAura CreateAura(Unit unit, string unitKey)
    {
        UniverseAura universeAura = InstantiateAura(unitKey);
        universeAura.AttachToUnit(unit);

        return universeAura;
    }

    public UniverseAura CreateAura(SpriteRenderer spriteRenderer, string unitKey)
    {
        UniverseAura universeAura = InstantiateAura(unitKey);
        universeAura.AttachToSpriteRender(spriteRenderer);

        return universeAura;
    }
}
