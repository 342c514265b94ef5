/*
 * Loads one EquipmentName per equipment subtype when constructed and forwards name requests to the
 * entry for the given subtype. Every asset is read at construction, which EquipmentDatabase.Init
 * does once. A subtype not in the table makes either method throw KeyNotFoundException.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentNameGenerator {

    private Dictionary<string, EquipmentName> equipmentNames;

    public EquipmentNameGenerator(){
        equipmentNames = new Dictionary<string, EquipmentName>(){
            {GameContants.EquipmentSubType.Axe.Value, EquipmentName.Create("EquipmentNames/axe_names")},
            {GameContants.EquipmentSubType.Bow.Value, EquipmentName.Create("EquipmentNames/bow_names")},
            {GameContants.EquipmentSubType.Dagger.Value, EquipmentName.Create("EquipmentNames/axe_names")},
            {GameContants.EquipmentSubType.Mace.Value, EquipmentName.Create("EquipmentNames/mace_names")},
            {GameContants.EquipmentSubType.Spear.Value, EquipmentName.Create("EquipmentNames/spear_names")},
            {GameContants.EquipmentSubType.Staff.Value, EquipmentName.Create("EquipmentNames/staff_names")},
            {GameContants.EquipmentSubType.Sword.Value, EquipmentName.Create("EquipmentNames/sword_names")},
            {GameContants.EquipmentSubType.Ring.Value, EquipmentName.Create("EquipmentNames/ring_names")},
        };
    }

    /// <summary>
    /// enchantedStatsCount chooses between the two-word and three-word forms in EquipmentName.
    /// </summary>
    public string GetRandomEnchantedName(string equipmentType, int enchantedStatsCount){
        return equipmentNames[equipmentType].GetRandomEnchantedName(enchantedStatsCount);
    }

    public string GetRandomLegendaryName(string equipmentType){
        return equipmentNames[equipmentType].GetRandomLegendaryName();
    }
}
