/*
 * Keeps every EquipmentList found among this object's children, keyed by subtype, and turns a
 * subtype and key into a fresh Equipment instance. Init must run before any lookup, since it
 * builds the table and the name generator. Lookups try the normal table first and fall back to the
 * legendary one. Each instance is parented under inventoryParent, whose children ClearInventory
 * destroys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentDatabase : MonoBehaviour {

    private EquipmentNameGenerator equipmentNameGenerator;

    private Dictionary<string, EquipmentList> weapons;

    public Transform inventoryParent;

    public void Init(){
        weapons = new Dictionary<string, EquipmentList>();
        // Only direct children are scanned. Children without an EquipmentList are skipped, and two
        // lists with the same equipmentSubType make Dictionary.Add throw.
        foreach (Transform equipmentParent in transform){
            EquipmentList equipmentList = equipmentParent.GetComponent<EquipmentList>();
            if(equipmentList == null) continue;
            equipmentList.Init();
            weapons.Add(equipmentList.equipmentSubType, equipmentList);
        }

        equipmentNameGenerator = new EquipmentNameGenerator();
    }

    public EquipmentList GetWeaponByType(string weaponType){
        return weapons[weaponType];
    }

    /// <summary>
    /// A key absent from the normal table is treated as legendary, so a key in neither table throws
    /// from the legendary lookup. An unknown weaponType throws KeyNotFoundException first.
    /// </summary>
    public Equipment GetEquipment(string weaponType, string weaponKey){
        if(weapons[weaponType].IsNormalEquipment(weaponKey)){
            return GetNormalWeapon(weaponType, weaponKey);
        } else {
            return GetLegendaryWeapon(weaponType, weaponKey);
        }
    }

    public Equipment GetEquipment(SavedInventory.SavedEquipment savedEquipment){
        Equipment equipment;
        string weaponType = savedEquipment.equipmentSubType;
        string weaponKey = savedEquipment.equipmentKey;
        if(weapons[weaponType].IsNormalEquipment(weaponKey)){
            equipment = GetNormalWeapon(weaponType, weaponKey);
        } else {
            equipment = GetLegendaryWeapon(weaponType, weaponKey);
        }
        // The saved name and bonus stats are layered onto the new instance, so the result reflects
        // this saved item rather than the bare template.
        equipment.equipmentName = savedEquipment.equipmentName;
        equipment.ApplyBonusStats(savedEquipment);
        return equipment;
    }

    private Equipment GetNormalWeapon(string weaponType, string weaponKey){
        Equipment equipment =  weapons[weaponType].GetNormalWeapon(weaponKey).MakePrototype();
        equipment.transform.SetParent(inventoryParent);
        return equipment;
    }

    private Equipment GetLegendaryWeapon(string weaponType, string weaponKey){
        Equipment equipment =  weapons[weaponType].GetLegendaryWeapon(weaponKey).MakePrototype();
        equipment.transform.SetParent(inventoryParent);
        return equipment;
    }

    public EquipmentNameGenerator GetEquipmentNameGenerator(){
        return equipmentNameGenerator;
    }

    public void ClearInventory(){
        // Destroy takes effect at the end of the frame, so the children are still present until
        // then.
        foreach (Transform weapon in inventoryParent) {
            Destroy(weapon.gameObject);
        }
    }
}
