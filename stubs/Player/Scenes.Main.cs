// Stand-in for the game's Main scene: its root objects (the game manager with its canvas and prefabs, the data,
// sound, music, store, ads, sign-in, resource, aura and rune managers, an EventSystem and the main camera). Each root
// is made inactive, given what no default gives (prefabs and data from src/Resources), blank-filled for the rest of
// the layout and art (Engine.Fill), then woken, so Awake runs after its fields are set, as in a loaded scene.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Gamelogic.Grids;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes {
	static readonly string[] HeroClasses = { "Knight", "Thief", "Priest", "Archer", "Wizard", "Barbarian", "Druid", "Paladin", "Templar", "Necromancer" };

	public static void BuildMain() {
		ShowExtra = ShowDungeon;
		Root("Main Camera", go => {
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0f, 0f, -10f);
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 9f;	// the 10 x 14 cells of the castle and the dungeon in view
		});
		Root("EventSystem", go => go.AddComponent<EventSystem>());

		Root("GameManager", go => {
			GameManager game = go.AddComponent<GameManager>();
			game.canvas = new GameObject("Canvas").AddComponent<RectTransform>();
			game.canvas.SetParent(go.transform);
			game.fadeBackground = new GameObject("Fade").AddComponent<Image>();
			game.fadeBackground.transform.SetParent(game.canvas);
			game.loadingScreenPrefab = Load<LoadingScreen>("Screens/LoadingScreen");
			game.tutorialLoadingScreenPrefab = Load<TutorialLoadingScreen>("Screens/TutorialLoadingScreen");
			game.partyScreenPrefab = Load<PartyScreen>("Screens/PartyScreen");
			game.mainMenuScreenPrefab = Load<MainMenuScreen>("Screens/MainMenuScreen");
			game.savedSlotScreenPrefab = Load<SavedSlotScreen>("Screens/SavedSlotScreen");
			game.heroCreationScreenPrefab = Load<HeroCreationScreen>("Screens/HeroCreationScreen");
			game.prepareHeroScreenPrefab = Load<PrepareHeroScreen>("Screens/PrepareHeroScreen");
			game.heroSelectionScreenPrefab = Load<HeroSelectionScreen>("Screens/HeroSelectionScreen");
			game.gameplayScreenPrefab = Load<GameplayScreen>("Screens/GameplayScreen");
			game.gameplayManagerPrefab = Load<GameplayManager>("Gameplay/GameplayManager");
			game.castlePrefab = Load<CastleBuilder>("Castle/Castle");
			// the hero sprite lists Start registers: a blank frame each
			game.knightSprites = Sprites(); game.thiefSprites = Sprites(); game.priestSprites = Sprites();
			game.archerSprites = Sprites(); game.wizardSprites = Sprites(); game.barbarianSprites = Sprites();
			game.druidSprites = Sprites(); game.paladinSprites = Sprites(); game.templarSprites = Sprites();
			game.necromancerSprites = Sprites();
		});

		Root("GameDataManager", go => {
			GameDataManager data = go.AddComponent<GameDataManager>();
			// the database's objects are data only: an inactive child (GameDataManager.Init initialises it)
			data.equipmentDatabase = Object.Instantiate(Load<EquipmentDatabase>("Equipment/EquipmentDatabase"), go.transform);
			data.equipmentDatabase.name = "EquipmentDatabase";
			data.equipmentDatabase.gameObject.SetActive(false);
			data.conversationLists = LoadList<ConversationList>("Conversations/", "MerchantMeetsKnight", "FirstFight", "UpgradeHero",
				"CollectMinGoldForUnlockPartyUpgrade", "IntroducePartyUpgrade", "UnlockHero");
			data.bosses = Resources.LoadAll<Boss>("Bosses").ToList();
			// each boss prefab holds its artifacts' BossEquipment
			data.bossEquipments = GameContants.GetBossList().Select(k => data.bosses.Find(b => b.bossKey == k).GetComponent<BossEquipment>()).ToList();
			data.dungeonPresets = LoadList<DungeonPreset>("Dungeons/", "Dungeon0", "Dungeon1", "Dungeon2", "Dungeon3", "Dungeon4");
			data.heroSkillUpgradeLists = LoadList<HeroSkillUpgradeList>("HeroSkills/", HeroClasses);
		});

		JObject audio = JObject.Parse(((TextAsset) Resources.Load("Audio/audio_names")).text);
		Root("SoundManager", go => {
			// blank clips named as the code plays them (their names become the sound names)
			go.AddComponent<SoundManager>().sounds = audio["sounds"].Select(n => Clip((string) n)).ToArray();
		});
		Root("MusicManager", go => {
			MusicManager music = go.AddComponent<MusicManager>();
			music.trackNames = audio["music"].Select(n => (string) n).ToList();
			music.tracks = music.trackNames.Select(Clip).ToList();
		});

		Root("PurchaseManager", go => go.AddComponent<PurchaseManager>());
		Root("MonetizationManager", go => go.AddComponent<MonetizationManager>());
		Root("GooglePlayGameManager", go => go.AddComponent<GooglePlayGameManager>());

		Root("GameResourceManager", go => {
			GameResourceManager resources = go.AddComponent<GameResourceManager>();
			resources.heroPrefabs = HeroClasses.Select(c => {
				GameResource resource = new GameObject(c).AddComponent<GameResource>();
				resource.transform.SetParent(go.transform);
				resource.key = c.ToUpperInvariant();
				resource.prefab = Resources.Load<GameObject>("Heroes/" + c);
				return resource;
			}).ToList();
		});

		Root("AuraManager", go => {
			AuraManager aura = go.AddComponent<AuraManager>();
			// one aura for every unit key CreateAura is given: the hero classes and the druid's protector
			GameObject auraPrefab = Resources.Load<GameObject>("Auras/UniverseAura");
			ObjectDictionary auras = new ObjectDictionary();
			auras.values = HeroClasses.Select(c => c.ToUpperInvariant()).Append(GameContants.HeroClass.DruidProtector.Value)
				.Select(k => new ObjectKvp(k, auraPrefab)).ToList();
			typeof(AuraManager).GetField("universeAura", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(aura, auras);
		});

		Root("RunePrefabManager", go => {
			go.AddComponent<RunePrefabManager>().runePrefabs = Resources.LoadAll<RunePrefab>("Runes").ToList();
		});
	}

	// The dungeon of a run as the gameplay screen draws it, top row first (# wall, E exit, . floor, a hero by its index,
	// a monster by its letter), then each unit with its health, which the screen shows as bars.
	static void ShowDungeon(TextWriter output) {
		GameplayManager gameplay = GameplayManager.Instance;
		if (gameplay == null || gameplay.dungeon.grid == null) {
			return;
		}
		List<Unit> units = gameplay.heroes.Cast<Unit>().Concat(gameplay.monsters).Where(u => u != null).ToList();
		string marks = "0123456789".Substring(0, gameplay.heroes.Count(u => u != null)) + "abcdefghijklmnopqrstuvwxyz";
		RectGrid<DungeonCell> grid = gameplay.dungeon.grid;
		for (int y = (int) gameplay.dungeon.size.y - 1; y >= 0; y--) {
			output.WriteLine(string.Concat(Enumerable.Range(0, (int) gameplay.dungeon.size.x).Select(x => {
				DungeonCell cell = grid[new RectPoint(x, y)];
				int unit = units.IndexOf(cell.unit);
				return unit >= 0 && !cell.unit.IsDead() ? marks[unit]
					: new RectPoint(x, y) == gameplay.dungeon.exitPoint ? 'E' : cell.walkable ? '.' : '#';
			})));
		}
		for (int i = 0; i < units.Count; i++) {
			output.WriteLine(marks[i] + " " + units[i].name + " " + units[i].cellPosition + " hp " + Mathf.CeilToInt(units[i].currentStats.health.Current) + "/" + units[i].currentStats.health.Max);
		}
	}

	// A root as a scene holds it: made inactive, set up, blank-filled, then woken.
	static void Root(string name, System.Action<GameObject> setUp) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		setUp(go);
		Engine.Fill(go);
		go.SetActive(true);
	}

	static T Load<T>(string path) where T : Component {
		return Resources.Load<GameObject>(path).GetComponent<T>();
	}

	static List<T> LoadList<T>(string folder, params string[] names) where T : Component {
		return names.Select(n => Load<T>(folder + n)).ToList();
	}

	static List<Sprite> Sprites() {
		return new List<Sprite> { new Sprite() };
	}

	static AudioClip Clip(string name) {
		return new AudioClip { name = name };
	}
}
