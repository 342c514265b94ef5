/*
 * Maps each rune type to a prefab through one scene-persistent instance, and returns either the
 * stored prefab or a new clone of it. The map is filled from the inspector list in Start, so
 * lookups made before Start, or for a type not in the list, throw a KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

public class RunePrefabManager : MonoBehaviour {

    [HideInInspector]
    public static RunePrefabManager Instance;

    public List<RunePrefab> runePrefabs;
    private Dictionary<GameContants.RUNE_TYPE, RunePrefab> runePrefabDictionary = new Dictionary<GameContants.RUNE_TYPE, RunePrefab>();

    void Awake() {
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            Destroy(gameObject);
        }
        // Persists the root object, not just this component's object, across scene loads.
        DontDestroyOnLoad(transform.root.gameObject);
    }

    // Use this for initialization
    void Start() {
        //turn list into dictionary by using runeType as a key to get prefab
        foreach (RunePrefab runePrefab in runePrefabs) {
            // Add throws if two list entries share a runeType.
            runePrefabDictionary.Add(runePrefab.runeType, runePrefab);
        }
    }

    public RunePrefab CreateRunePrefab(GameContants.RUNE_TYPE runeType) {
        return Instantiate(runePrefabDictionary[runeType]);
    }

    public RunePrefab GetRunePrefab(GameContants.RUNE_TYPE runeType) {
        // Returns the shared prefab asset itself, not a copy.
        return runePrefabDictionary[runeType];
    }
}
