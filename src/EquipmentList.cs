/*
 * Builds lookup tables of normal and legendary Equipment from the children of two configured
 * transforms. During Init it gives each item a rank, subtype, price and base stats. Init has to
 * run before any getter, and for a ring subtype it reads the current universe from the saved game.
 * EquipmentDatabase reads these tables to make instances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentList : MonoBehaviour {

    public string equipmentSubType;

    public Transform normalWeapon;
    public Transform legendaryWeapon;

    private Dictionary<string, Equipment> normalWeapons;
    private Dictionary<string, Equipment> legendaryWeapons;

    public void Init(){
        normalWeapons = new Dictionary<string, Equipment>();
        legendaryWeapons = new Dictionary<string, Equipment>();

        // normal equipment
        for(int i = 0; i != normalWeapon.childCount; i++){
            // Rank is the child's sibling index, so the order of children under normalWeapon sets
            // each item's tier.
            int equipmentRank = i;

            // ring has different coding. get child based on max universe the user has
            string equipmentType = GameContants.EquipmentType.Weapon.Value;
            if(equipmentSubType.Equals(GameContants.EquipmentSubType.Ring.Value)){
                // Every normal ring gets the same rank, one below the current universe. With
                // universe 3 each ring is rank 2, which EquipmentStatGenerator raises to rank 3.
                equipmentRank = (GameDataManager.Instance.GetNewSavedGame().currentUniverse - 1);
            }

            Transform child = normalWeapon.GetChild(i);
            Equipment equipment = child.GetComponent<Equipment>();
            // Rank and subtype are set before InitStats because
            // EquipmentStatGenerator.GetStatForEquipment reads both, along with equipmentKey.
            equipment.equipmentRank = equipmentRank;
            equipment.equipmentSubType = equipmentSubType;
            equipment.SetPrice( GameContants.GetEquipmentPrice(equipmentRank, equipmentSubType) );
            equipment.InitStats( EquipmentStatGenerator.GetStatForEquipment(equipment, false) );
            
            // A repeated equipmentKey makes Add throw.
            normalWeapons.Add(equipment.equipmentKey, equipment);
        }

        // legendary equipment
        for(int i = 0; i != legendaryWeapon.childCount; i++){
            int equipmentRank = i;

            // ring has different coding
            if(equipmentSubType.Equals(GameContants.EquipmentSubType.Ring.Value)){
                // Legendary rings all share rank 0, which the stat generator raises to 10.
                equipmentRank = 0;
            }
            
            Transform child = legendaryWeapon.GetChild(i);
            Equipment equipment = child.GetComponent<Equipment>();
            equipment.equipmentRank = (equipmentRank);
            equipment.equipmentSubType = equipmentSubType;
            // The legendary price uses the child index i rather than the rank, so legendary rings
            // are still priced by position.
            equipment.SetPrice(GameContants.GetLegendaryEquipmentPrice(i));
            equipment.InitStats( EquipmentStatGenerator.GetStatForEquipment(equipment, true) );

            legendaryWeapons.Add(equipment.equipmentKey, equipment);
        }
    }

    /// <summary>
    /// Returns a new list on each call, in the dictionary's enumeration order.
    /// </summary>
    public List<Equipment> GetAllNormalEquipment(){
        List<Equipment> results = new List<Equipment>();
        foreach(KeyValuePair<string, Equipment> weapon in normalWeapons){
            results.Add(weapon.Value);
        }
        return results;
    }

    public List<Equipment> GetAllLegendaryEquipment(){
        List<Equipment> results = new List<Equipment>();
        foreach(KeyValuePair<string, Equipment> weapon in legendaryWeapons){
            results.Add(weapon.Value);
        }
        return results;
    }

    public bool IsNormalEquipment(string equipmentKey){
        return normalWeapons.ContainsKey(equipmentKey);
    }

    public Equipment GetNormalWeapon(string weaponKey){
        return normalWeapons[weaponKey];
    }

    public Equipment GetLegendaryWeapon(string weaponKey){
        return legendaryWeapons[weaponKey];
    }
}
