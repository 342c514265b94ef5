/*
 * Holds word lists loaded from a JSON text asset under Resources, keyed by integer slot, and joins
 * random picks from them into item names. Enchanted names read slots 0 to 4 and legendary names
 * read slots 4 to 6, so the file must define those slots or the lookups throw.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentName {

    public Dictionary<int, List<string>> nameDictionary; 

    public static EquipmentName Create(string jsonFilePath){
        // A path with no asset makes Resources.Load return null, and reading text from it then
        // throws.
        TextAsset jsonAsset = Resources.Load(jsonFilePath) as TextAsset;
        EquipmentName equipmentName = JsonConvert.DeserializeObject<EquipmentName>(jsonAsset.text);
        return equipmentName;
    }

    public string GetRandomEnchantedName(int enchantedCount){
        List<string> articleList = nameDictionary[0];
        List<string> preList = nameDictionary[1];
        List<string> mainList = nameDictionary[2];
        List<string> descriptionList = nameDictionary[3];
        List<string> legendaryList = nameDictionary[4];

        // Fewer than 3 enchanted stats gives "main description"; 3 or more puts a slot 1 word in
        // front. An empty list throws, since Random.Range(0, 0) returns 0.
        if(enchantedCount < 3){
            return "" + mainList[UnityEngine.Random.Range(0, mainList.Count)] + " " + descriptionList[UnityEngine.Random.Range(0, descriptionList.Count)];
        } else {
            return "" + preList[UnityEngine.Random.Range(0, preList.Count)] + " " + mainList[UnityEngine.Random.Range(0, mainList.Count)] + " " + descriptionList[UnityEngine.Random.Range(0, descriptionList.Count)];
        }
    }

    public string GetRandomLegendaryName(){
        List<string> articleList = nameDictionary[4];
        List<string> firstDescriptionList = nameDictionary[5];
        List<string> secondDescriptionList = nameDictionary[6];
        // The result reads as a slot 6 word, a comma, then a slot 4 word and a slot 5 word.
        return "" + secondDescriptionList[UnityEngine.Random.Range(0, secondDescriptionList.Count)] + ", " + articleList[UnityEngine.Random.Range(0, articleList.Count)] + " " + firstDescriptionList[UnityEngine.Random.Range(0, firstDescriptionList.Count)];
    }
}
