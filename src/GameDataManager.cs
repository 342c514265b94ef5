using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Scene-persistent singleton that owns the save (NewSavedGame and SavedInventory, kept as JSON
/// files under Application.persistentDataPath) and the data registries set in the inspector.
/// </summary>
public class GameDataManager : MonoBehaviour {
    [HideInInspector]
    public static GameDataManager Instance;

    public EquipmentDatabase equipmentDatabase;
    // Indexed by GameContants.GetTutorialIndex.
    public List<ConversationList> conversationLists;
    // Looked up by bossKey.
    public List<Boss> bosses;
    // In GameContants.GetBossList order.
    public List<BossEquipment> bossEquipments;
    // The same blocks of floors as the gameplay presets; at least five entries.
    public List<DungeonPreset> dungeonPresets;
    // Indexed by GameContants.GetHeroIndex.
    public List<HeroSkillUpgradeList> heroSkillUpgradeLists;

    public bool enableAds = true;
    public bool enableImmortalAndZeroDmg = false;
    public bool enableTestFloor = false;
    public int testFloor;
    public int currentSelectedSavedSlot;
    public GameContants.LOADING_SCREEN_TYPE loadingScreenType;
    public bool backFromGameplay;

    private NewSavedGame newSavedGame;
    private SavedInventory savedInventory;

    /// <summary>
    /// Both parts of the save in one object, the shape of the cloud save string.
    /// </summary>
    private class SaveData {
        public NewSavedGame newSavedGame;
        public SavedInventory savedInventory;
    }

    // Replace keeps constructor-made dictionaries and lists from being merged with the saved ones.
    private static readonly JsonSerializerSettings saveSettings = new JsonSerializerSettings {
        ObjectCreationHandling = ObjectCreationHandling.Replace
    };

    /// <summary>
    /// Same singleton rule as GameManager. The first instance wins, and later ones destroy their
    /// own object.
    /// </summary>
    private void Awake() {
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this.transform.root.gameObject);
    }

    private string GetSavePath(string fileName) {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    private T Load<T>(string fileName) where T : class {
        string path = GetSavePath(fileName);
        if (!File.Exists(path)) {
            return null;
        }
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), saveSettings);
    }

    /// <summary>
    /// Loads the save, or starts a new one when none is stored, then runs what a loaded save
    /// needs.
    /// </summary>
    public void Init() {
        newSavedGame = Load<NewSavedGame>("NewSavedGame.json");
        if (newSavedGame == null) {
            newSavedGame = new NewSavedGame();
            newSavedGame.FirstInit();
            Save();
        }

        savedInventory = Load<SavedInventory>("SavedInventory.json");
        if (savedInventory == null) {
            savedInventory = new SavedInventory();
            savedInventory.FirstInit();
            SaveInventory();
        }

        foreach (ConversationList conversationList in conversationLists) {
            conversationList.Init();
        }

        InitLoadedSave();
    }

    /// <summary>
    /// Finishes the lessons whose time passed while the game was closed, restarts the timer of the
    /// others, and builds the equipment for the save's universe.
    /// </summary>
    private void InitLoadedSave() {
        newSavedGame.InitUpdatingLearningSkillProcesses();
        newSavedGame.StopUpdateLearningSkillTime();
        newSavedGame.StartUpdateLearningSkillTime();
        equipmentDatabase.Init();
    }

    public void InitVersion() {
        newSavedGame.InitVersion();
        Save();
    }

    public NewSavedGame GetNewSavedGame() {
        return newSavedGame;
    }

    public SavedInventory GetSavedInventory() {
        return savedInventory;
    }

    public void Save() {
        File.WriteAllText(GetSavePath("NewSavedGame.json"), JsonConvert.SerializeObject(newSavedGame, saveSettings));
    }

    public void SaveInventory() {
        File.WriteAllText(GetSavePath("SavedInventory.json"), JsonConvert.SerializeObject(savedInventory, saveSettings));
    }

    public string GetSaveString() {
        SaveData saveData = new SaveData();
        saveData.newSavedGame = newSavedGame;
        saveData.savedInventory = savedInventory;
        return JsonConvert.SerializeObject(saveData, saveSettings);
    }

    /// <summary>
    /// Replaces the whole save with one read from GetSaveString's format and stores it.
    /// </summary>
    public void LoadFromCloud(string saveString) {
        SaveData saveData = JsonConvert.DeserializeObject<SaveData>(saveString, saveSettings);

        newSavedGame.StopUpdateLearningSkillTime();
        newSavedGame = saveData.newSavedGame;
        savedInventory = saveData.savedInventory;
        newSavedGame.InitVersion();

        Save();
        SaveInventory();
        InitLoadedSave();
    }

    /// <summary>
    /// Wipes the stored save and starts a new one.
    /// </summary>
    public void Reset() {
        newSavedGame.StopUpdateLearningSkillTime();
        newSavedGame = new NewSavedGame();
        newSavedGame.FirstInit();
        savedInventory = new SavedInventory();
        savedInventory.FirstInit();

        Save();
        SaveInventory();
        equipmentDatabase.Init();
    }

    /// <summary>
    /// Normal ring ranks follow the universe, so the equipment is built again for the new one.
    /// </summary>
    public void ProceedToTheNextUniverse() {
        newSavedGame.ToTheNextUniverse();
        savedInventory.ToTheNextUniverse();
        equipmentDatabase.Init();

        Save();
        SaveInventory();
    }

    /// <summary>
    /// The hero prefabs are the keyed list of GameResourceManager, one per hero class value.
    /// </summary>
    public Hero GetHeroPrefab(string heroClass) {
        return GameResourceManager.Instance.heroPrefabs.Find(x => x.key.Equals(heroClass)).GetResource<Hero>();
    }

    public Boss GetBossData(string bossKey) {
        return bosses.Find(x => x.bossKey.Equals(bossKey));
    }

    public BossEquipment GetBossEquipment(string bossKey) {
        return bossEquipments[GameContants.GetBossIndex(bossKey)];
    }

    /// <summary>
    /// The boss of the current boss floor: floor 100 gives the first boss, 200 the second.
    /// </summary>
    public Monster GetBossPrefab() {
        int floor = newSavedGame.GetCurrentFloor();
        return GetBossData(GameContants.GetBossList()[floor / 100 - 1]);
    }

    /// <summary>
    /// The preset of the current floor, chosen as the gameplay chooses it.
    /// </summary>
    public DungeonPreset GetDungeonCurrentDungeonPreset() {
        return dungeonPresets[GameplayManager.GetDungeonPresetIndex()];
    }

    public HeroSkillUpgradeList GetHeroSkillUpgrade(string heroClass) {
        return heroSkillUpgradeLists[GameContants.GetHeroIndex(heroClass)];
    }
}
