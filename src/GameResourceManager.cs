/*
 * Holds fixed rune and hero key strings and inspector-filled lists that pair a key with a prefab,
 * reached through one static GameResourceManager that persists across scene loads. A GameResource
 * hands out a component of its prefab by type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameResourcKey : MonoBehaviour {
    public static string[] RUNE_KEY = { "RUNE_DMG", "RUNE_HP", "RUNE_CRIT", "RUNE_CRIT_DMG", "RUNE_EVA", "RUNE_EXP", "RUNE_GOLD", "RUNE_HP_REG", "RUNE_DMG_RED"};
    public static string[] HERO_KEY = { "HERO_KNIGHT", "HERO_THIEF", "HERO_WIZARD", "HERO_ARCHER" };
}
[Serializable]
public class GameResource : MonoBehaviour {
    public string key;
    public GameObject prefab;

    /// <summary>
    /// Returns the prefab's component of type T, or a null-equal result if it has none.
    /// </summary>
    public T GetResource<T>() {
        return prefab.GetComponent<T>();
    }
}
[Serializable]
public class GameResourceManager : MonoBehaviour {
    [HideInInspector]
    public static GameResourceManager Instance;

    public List<GameResource> heroPrefabs;
    public List<GameResource> runePrefabs;

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this.transform.root.gameObject);
    }
}
