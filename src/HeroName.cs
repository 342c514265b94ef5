/*
 * Loads a JSON text asset from Resources into a dictionary of name pools keyed 0 to 5 and builds
 * random display names from it. Create deserializes the asset into a new HeroName.
 * GetRandomHeroName rolls 0 to 9: 0–3 joins one pick from pools 0 and 1, 4–7 joins picks from
 * pools 2, 3 and 4, and 8–9 returns a single pick from pool 5.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Random = UnityEngine.Random;

public class HeroName
{
    public Dictionary<int, List<string>> nameDictionary;

    public HeroName() {

    }

    public static HeroName Create(string jsonFilePath) {
        // Resources.Load returns null when no asset exists at the path, and the as-cast also
        // yields null for a non-text asset; either way reading textAsset.text then throws.
        var textAsset = Resources.Load(jsonFilePath) as TextAsset;
      
        return JsonConvert.DeserializeObject<HeroName> (textAsset.text);
    }

    public string GetRandomHeroName() {
        // All six keys must be present or the indexer throws KeyNotFoundException. Each list must
        // be non-empty, because Random.Range(0, 0) returns 0 and indexing an empty list throws.
        var firstNames = nameDictionary[0];
        var middleNames = nameDictionary[1];
        var firstMiddleNames = nameDictionary[2];
        var middleMiddleNames = nameDictionary[3];
        var lastMiddleNames = nameDictionary[4];
        var lastNames = nameDictionary[5];

        // The integer Random.Range excludes its upper bound, so the roll is 0 to 9. That gives a
        // 40% two-part name, a 40% three-part name and a 20% single name.
        int addSurname = Random.Range(0, 10);
        if (addSurname < 4) {
            return firstNames[Random.Range(0, firstNames.Count)] + " " + middleNames[Random.Range(0, middleNames.Count)];
        } else if (addSurname < 8) {
            return firstMiddleNames[Random.Range(0, firstMiddleNames.Count)] +  " " + middleMiddleNames[Random.Range(0, middleMiddleNames.Count)] 
                + " " + lastMiddleNames[Random.Range(0, lastMiddleNames.Count)];
        } else {
            return lastNames[Random.Range(0, lastNames.Count)];
        }
    }
      
}
