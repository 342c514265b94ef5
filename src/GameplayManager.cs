/*
 * Runs a turn-based dungeon run as a scene singleton. Init builds the party from the saved game
 * and its equipment. GenerateDungeon then builds a floor, spawns monsters and starts a timed turn
 * loop, and NextDungeon or RestartBossLevel fade out and rebuild the floor. Turn order lives in
 * units, with living heroes first and monsters after, and NextTurn steps a shared index through it
 * on DOTween sequences. The flags gameOver, movingToNextDungeon and haveToWaitBeforeNextMove stop
 * further turns. The saved floor number drives the preset, music, monster count and level, boss
 * placement and gold drops.
 */
using DG.Tweening;
using Gamelogic.Grids;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameplayManager : MonoBehaviour {

	public int testDungeon;
	public Animator screenFadeAnimator;

	[HideInInspector]
	public static GameplayManager Instance;

	private Vector2 touchOrigin = -Vector2.one;
	/// <summary>
	/// Minimum swipe length compared against differences of Input touch positions, which Unity
	/// reports in screen pixels.
	/// </summary>
	private int touchDistance = 75;

	public Monster mon;
	public GameObject door;
	public DungeonBuilder dungeon;
	public List<DungeonPreset> dungeonPresets;
	public List<Monster> bosses;

	[HideInInspector]
	public List<Hero> heroes;

	private DungeonPreset currentDungeonPreset;

	public bool test = true;
	public bool pause = false;

	public bool generatingDungeon = false;
	private bool gameOver = false;
	/// <summary>
	/// Index into heroes set from outside; nothing in this class reads it.
	/// </summary>
	public int currentHeroIndex;

	[HideInInspector]
	private List<Hero> heroPrefabs = null;

	private int currentMonsterIndex = 0;

	[HideInInspector]
	public List<Monster> monsters;

	/// <summary>
	/// Bars assigned in Init and indexed by party slot, so the list needs an entry for every slot
	/// that holds a hero.
	/// </summary>
	private List<HpBar> hpBars;

	public TextMesh damageTextPrefab;

	private Stats currentHeroStats;

	/// <summary>
	/// Turn order for the current floor: living heroes in party order, then monsters; rebuilt by
	/// CreateUnitList on every GenerateDungeon.
	/// </summary>
	List<Unit> units = new List<Unit>();
	/// <summary>
	/// Position of the unit whose turn comes next; NextTurn advances it and wraps it to zero at the
	/// end of units.
	/// </summary>
	private int currentUnitIndex = 0;

	/// <summary>
	/// Set while the fade to the next floor runs so NextTurn does nothing; cleared again by
	/// GenerateDungeon.
	/// </summary>
	private bool movingToNextDungeon = false;

	/// <summary>
	/// Raised from outside or by UpdateBossDie to stop NextTurn from scheduling turns until the
	/// next GenerateDungeon clears it.
	/// </summary>
	private bool haveToWaitBeforeNextMove = false;

	/// <summary>
	/// Guards OnMovedToNewDungeon so it runs once per floor even though NextTurn keeps seeing all
	/// monsters dead.
	/// </summary>
	private bool updatedMovedToNewDungeon = false;

	/// <summary>
	/// Start time stamped in Init; GetTotalPlayTime measures from it.
	/// </summary>
	private DateTime totalPlayTime;

	/// <summary>
	/// The first instance keeps Instance, and any later copy destroys its own GameObject, so static
	/// helpers such as CreateNumber always reach the first one.
	/// </summary>
	void Awake () {
		if (Instance == null) {
			Instance = this;
		}
		else if (Instance != this) {
			Destroy (gameObject);
		}
	}
		
	/// <summary>
	/// hpBars is stored before GenerateHeroes because that method hands bar i to the hero in party
	/// slot i, and the bonus pass needs the finished heroes list.
	/// </summary>
	public void Init(HeroHUD hud, List<HpBar> hpBars) {
		gameOver = false;
		totalPlayTime = DateTime.Now;
		this.hpBars = hpBars;
		GenerateHeroes (hud);
		InitGameStatsBonus ();
	}

	/// <summary>
	/// Wall-clock minutes since Init, fractional, e.g. 90 seconds gives 1.5.
	/// </summary>
	public double GetTotalPlayTime() {
		TimeSpan diff = DateTime.Now.Subtract (totalPlayTime);
		return diff.TotalMinutes;
	}

	/// <summary>
	/// Folds every hero's current stats into one freshly generated artifact stat set, then feeds
	/// the game speed bonus averaged over the party size and the gold bonus divided by 100 into
	/// global constants.
	/// </summary>
	private void InitGameStatsBonus() {
		var extraArtifactStats = ArtifactStatsGenerator.GenerateStats ();
		foreach (var hero in heroes) {
			extraArtifactStats.Add (hero.currentStats);
		}
		GameContants.UpdateGameSpeedBonus(extraArtifactStats.gameSpeedBonus.Max / heroes.Count);
		GameContants.UpdateBonusGold (extraArtifactStats.goldBonus.Max / 100f);
	}

	/// <summary>
	/// Walks the four party slots 0 to 3 and skips any slot whose class equals the None value, so
	/// heroes may hold fewer than four entries while each keeps its slot number in its name. Party
	/// passives and the necromancer flag are applied only once the whole party exists.
	/// </summary>
	public void GenerateHeroes(HeroHUD hud) {
		NewSavedGame savedGame = GameDataManager.Instance.GetNewSavedGame ();
		heroes = new List<Hero> ();

		for (int i = 0; i != 4; ++i) {
			string heroClass = savedGame.GetHeroClassFromPartyIndex (i);

			if (!heroClass.Equals (GameContants.HeroClass.None.Value)) {
				Hero hero = GenerateHero (heroClass, hpBars [i], i);
				AuraManager.Instance.CreateAura (hero, heroClass);
				hero.gameObject.name = hero.gameObject.name + "_" + i;

				heroes.Add (hero);
			}
		}

		ApplyPartyPassiveSkill ();
		UpdateFirstNecromancer ();
	}

	/// <summary>
	/// Applies the weapon and both ring slots in turn, each through the per-slot overload.
	/// </summary>
	private void ApplyStatsFromEquipment(Hero hero, int partySlotIndex) {
		ApplyStatsFromEquipment (hero, partySlotIndex, GameContants.EquipmentType.Weapon.Value);
		ApplyStatsFromEquipment (hero, partySlotIndex, GameContants.EquipmentType.RingFirst.Value);
		ApplyStatsFromEquipment (hero, partySlotIndex, GameContants.EquipmentType.RingSecond.Value);
	}

	private void ApplyStatsFromEquipment(Hero hero, int partySlotIndex, string equipmentSlot) {
		var partyMemberEquipment = GameDataManager.Instance.GetSavedInventory ().GetPartyMemberEquipment (partySlotIndex);
		var equipmentDb = GameDataManager.Instance.equipmentDatabase;
		var savedInventory = GameDataManager.Instance.GetSavedInventory ();

		// An id of -1 marks an empty slot; otherwise the saved item is resolved through the
		// equipment database before its stats are added to the hero.
		var equipmentId = partyMemberEquipment.equipments [equipmentSlot];
		if (equipmentId != -1) {
			var savedEquipment = savedInventory.GetEquipment (equipmentId);
			var equipment = equipmentDb.GetEquipment (savedEquipment);
			hero.ApplyStatsFromEquipment (equipment.GetAllStats ());
		}
	}

	/// <summary>
	/// Passes positive infinity to Modify on each living hero's health; dead heroes are left
	/// untouched.
	/// </summary>
	private void ResetHero() {
		foreach (var hero in heroes) {
			if (!hero.IsDead ()) {
				hero.currentStats.health.Modify (float.PositiveInfinity);
			}
		}
	}

	/// <summary>
	/// Level is the saved level for the class, raised by a fixed amount while the free buff is
	/// available. Equipment is applied after Init so it builds on the fresh Stats, and the hero is
	/// parented to this manager and bound to its HP bar.
	/// </summary>
	private Hero GenerateHero(string heroClass, HpBar hpBar, int partySlotIndex) {
		int level = GameDataManager.Instance.GetNewSavedGame ().heroLevels [heroClass];

		if (GameDataManager.Instance.GetNewSavedGame ().IsFreeBuffAvailable ()) {
			level = level + GameContants.Values.MAX_HERO_LEVEL_FROM_FREE_BUFF;
		}

		Hero heroPrefab = GameDataManager.Instance.GetHeroPrefab (heroClass);
		Hero hero = Instantiate (heroPrefab);
		hero.Init (level, new Stats());
		hero.SetEnableTouch (false);

		hero.transform.SetParent (this.transform);
		hpBar.AttachedUnit = hero;

		ApplyStatsFromEquipment (hero, partySlotIndex);

		return hero;
	}

	/// <summary>
	/// Marks only the first living Necromancer in party order; dead ones are skipped and the loop
	/// stops after one is marked.
	/// </summary>
	public void UpdateFirstNecromancer() {
		foreach (Hero hero in heroes) {
			Necromancer necromancer = hero as Necromancer;
			if (necromancer != null) {
				if (necromancer.IsDead ()) {
					continue;
				}
				necromancer.SetIsFirstNecromancer ();
				break;
			}
		}
	}

	/// <summary>
	/// Each class applies its party bonus once, from its first hero, so two heroes of the same
	/// class do not stack the bonus.
	/// </summary>
	private void ApplyPartyPassiveSkill() {
		List<string> appliedClasses = new List<string> ();
		foreach (Hero hero in heroes) {
			if (appliedClasses.Contains (hero.heroClass)) {
				continue;
			}
			hero.ApplyBonusStatsToPartyMember (heroes);
			appliedClasses.Add (hero.heroClass);
		}
	}

	public void LevelUpHero() {
	}

	public void RefreshHeroStats(bool restoreFromPassive) {
	}

	public void NextHero() {
	}
		
	/// <summary>
	/// True when the preset for the new floor differs from the one still stored from the last
	/// floor, or the floor ends in 1, or it is a mini-boss or boss floor. It must run before
	/// GenerateDungeon replaces currentDungeonPreset.
	/// </summary>
	private bool CanChangeNewBgm() {
		return currentDungeonPreset != dungeonPresets [GetDungeonPresetIndex ()] || GetCurrentDungeonFloor() % 10 == 1 || IsMiniBossLevel () || IsBossLevel ();
	}

	private void ChangeBgm() {
		var newDungeon = dungeonPresets [GetDungeonPresetIndex ()];
		string bgmName = newDungeon.bgmName;
		// Boss is tested first because every boss floor, a multiple of 100, is also a multiple of
		// 10 and would otherwise get the mini-boss track.
		if (IsBossLevel ()) {
			bgmName = GameContants.BGMNames.BGM_BOSS.Value;
		} else if (IsMiniBossLevel ()) {
			bgmName = GameContants.BGMNames.BGM_MINI_BOSS.Value;
		}
		MusicManager.Instance.SetTrack (bgmName);
		Debug.Log ("change bgm: " + newDungeon.bgmName);
		MusicManager.Instance.FadeIn (1.5f);
	}

	/// <summary>
	/// Living heroes are faded in and their exit flags cleared. The music check runs before the
	/// preset is replaced. Every per-floor flag and index is reset so NextTurn can run again. The
	/// grid is rebuilt, with a mini-boss layout on multiples of 10, before monsters are spawned
	/// onto it.
	/// </summary>
	public void GenerateDungeon(bool inTutorial) {

		foreach (var hero in heroes) {
			if (!hero.IsDead ()) {
				hero.FadeIn ();
				hero.atExitPoint = false;
			}
		}


		if (CanChangeNewBgm ()) {
			ChangeBgm ();
		}

		currentDungeonPreset = dungeonPresets [GetDungeonPresetIndex ()];
		dungeon.SetDungeonPreset (currentDungeonPreset);
		GameManager.Instance.gameplayScreen.UpdateDungeonFloorText ();


		haveToWaitBeforeNextMove = false;
		movingToNextDungeon = false;
		updatedMovedToNewDungeon = false;
		pause = false;
		touchOrigin = -Vector2.one;
		currentMonsterIndex = 0;
		currentUnitIndex = 0;

		dungeon.ClearDungeon ();
		dungeon.BuildGrid(IsMiniBossLevel());

		if (!inTutorial) {
			StartGame ();
		} else {
			StartFightTutorial ();
		}
	}

	/// <summary>
	/// Spawns the single tutorial monster and shows the floor but does not call NextTurn, so the
	/// turn loop waits for an outside call.
	/// </summary>
	public void StartFightTutorial() {
		GenerateTutorialMonster ();
		CreateUnitList ();
		OnArrivedToNewDungeon ();

		GameManager.Instance.FadeScreenIn (1f, 0f);
	}

	/// <summary>
	/// The first turn is scheduled 1.5 seconds out, after the one-second screen fade-in.
	/// </summary>
	public void StartGame() {
		GenerateMonsters ();
		CreateUnitList ();
		OnArrivedToNewDungeon ();

		GameManager.Instance.FadeScreenIn (1f, 0f);

		NextTurn (1.5f);
	}
		
	private void SetEnablePassiveEffect(bool enable) {
		var passiveEffects = GameObject.FindGameObjectsWithTag ("PassiveEffect");
		for (int i = 0; i != passiveEffects.Length; ++i) {
			passiveEffects [i].GetComponent<SpriteRenderer> ().enabled = enable;
		}
	}

	/// <summary>
	/// Dead heroes are left out, so a floor after a death starts with a shorter hero block;
	/// monsters always follow the heroes.
	/// </summary>
	private void CreateUnitList() {
		units = new List<Unit>();

		foreach (var hero in heroes) {
			if (!hero.IsDead ()) {
				units.Add (hero);
			}
		}

		foreach (Monster monster in monsters) {
			units.Add (monster);
		}

		Debug.Log ("units : " + units.Count);
	}

	/// <summary>
	/// Runs once all monsters are dead: opens the warp gate and hides the pause button, HP bars and
	/// passive effects while the party walks out.
	/// </summary>
	private void OnMovedToNewDungeon() {
		dungeon.SetEnableWarpGate (true);
		GameManager.Instance.GetCurrentScreen<GameplayScreen> ().SetEnablePauseButton (false);
		SetEnableHpBars (false);
		SetEnablePassiveEffect (false);

		updatedMovedToNewDungeon = true;
		foreach (var hero in heroes) {
			hero.OnMovedToNewDungeon ();
		}
	}

	/// <summary>
	/// Restores the HUD hidden by OnMovedToNewDungeon. On boss and mini-boss floors monsters[0] is
	/// the single boss spawned at the fixed cell, so it feeds the boss panel.
	/// </summary>
	private void OnArrivedToNewDungeon() {
		GameManager.Instance.GetCurrentScreen<GameplayScreen> ().SetEnablePauseButton (true);
		SetEnableHpBars (true);
		SetEnablePassiveEffect (true);
		foreach (var hero in heroes) {
			hero.OnArrivedToNewDungeon ();
		}

		if (IsMiniBossLevel () || IsBossLevel ()) {
			GameManager.Instance.GetCurrentScreen<GameplayScreen> ().SetBoss (monsters [0]);
		} else {
			GameManager.Instance.GetCurrentScreen<GameplayScreen> ().SetEnableBossPanel (false);
		}
	}

	/// <summary>
	/// Maps the floor to one of five presets by its tens digit within each hundred: floors ending
	/// in 00 give 4, and tens 0–1 give 0, 2–3 give 1, 4–5 give 2, 6–7 give 3, 8–9 give 4. E.g.
	/// floor 37: 37/10 = 3 gives 1, and floor 150: 50/10 = 5 gives 2.
	/// </summary>
	public static int GetDungeonPresetIndex() {
		int floor = GameDataManager.Instance.GetNewSavedGame ().GetCurrentFloor ();

		if (floor % 100 == 0) {
			return 4;
		}

		int index = (floor % 100) / 10;

		if (index < 2) {
			index = 0;
		} else if (index < 4) {
			index = 1;
		} else if (index < 6) {
			index = 2;
		} else if (index < 8) {
			index = 3;
		} else if (index < 10) {
			index = 4;
		}

		return index;
	}

	/// <summary>
	/// Saves before advancing the floor. The rebuild runs in a callback delayed one second to match
	/// the one-second fade-out, and movingToNextDungeon blocks turns meanwhile.
	/// </summary>
	public void NextDungeon() {
		movingToNextDungeon = true;

		GameDataManager.Instance.Save ();

		SetEnabledAllButton (false);
		GameManager.Instance.FadeScreenOut (1f, 0f);

		Sequence sequence = DOTween.Sequence ();
		sequence.AppendCallback (() => { 
			ClearSummonUnit();
			var level = GameDataManager.Instance.GetNewSavedGame().NextFloor();
			GenerateDungeon(false);
			SetEnabledAllButton(true);
		});

		sequence.SetDelay (1f);
		sequence.Play ();
	}

	/// <summary>
	/// Same fade and rebuild as NextDungeon but keeps the floor number, and passes living heroes
	/// through ResetHero before the dungeon is regenerated.
	/// </summary>
	public void RestartBossLevel() {
		movingToNextDungeon = true;
		GameDataManager.Instance.Save ();
		SetEnabledAllButton (false);
		GameManager.Instance.FadeScreenOut (1f, 0f);

		Sequence sequence = DOTween.Sequence ();
		sequence.AppendCallback (() => { 
			ResetHero();
			ClearSummonUnit();
			GenerateDungeon(false);
			SetEnabledAllButton(true);

			GameManager.Instance.GetCurrentScreen<GameplayScreen>().SetEnableFloorPanel(true);
			GameManager.Instance.GetCurrentScreen<GameplayScreen>().SetEnablePauseButton(true);
		});

		sequence.SetDelay (1f);
		sequence.Play ();
	}

	/// <summary>
	/// Drops dead units and dead or destroyed heroes, so dead party members also leave heroes for
	/// later floors.
	/// </summary>
	private void ClearSummonUnit() {
		units.RemoveAll(x=>x.IsDead());
		heroes.RemoveAll (x => x == null || x.IsDead ());
	}

	public void SetEnabledAllButton(bool enable) {
	}

	public void InitNewDungeon() {
	}

	private void RandomHeroStartPosition() {
	}

	public void SetHaveToWaitBeforeMove(bool haveToWait) {
		haveToWaitBeforeNextMove = haveToWait;
	}

	public bool DoesItHaveToWaitBeforeMove() {
		return haveToWaitBeforeNextMove;
	}

	/// <summary>
	/// Base gold comes from the floor; a boss kill pays five times as much.
	/// </summary>
	public void DropGold(bool isBoss) {
		NewSavedGame savedGame = GameDataManager.Instance.GetNewSavedGame ();
		int floor = savedGame.GetCurrentFloor ();
		int gold = GameContants.GetGoldDrop (floor);

		if (isBoss) {
			gold *= 5;
		}

		savedGame.ModifyGold(gold);

		GameManager.Instance.gameplayScreen.UpdateGoldText ();
	}

	/// <summary>
	/// Mini-boss types multiply the floor's base gold by 15 and boss types by 40; a type matches at
	/// most one of the two checks.
	/// </summary>
	public void DropGold(string monsterType) {
		NewSavedGame savedGame = GameDataManager.Instance.GetNewSavedGame ();
		int floor = savedGame.GetCurrentFloor ();
		int gold = GameContants.GetGoldDrop (floor);

		if (monsterType.Equals (GameContants.MonsterType.MiniMeleeBoss.Value) || monsterType.Equals (GameContants.MonsterType.MiniRangeBoss.Value)) {
			gold *= 15;
		} 

		if (monsterType.Equals (GameContants.MonsterType.MeleeBoss.Value) || monsterType.Equals (GameContants.MonsterType.RangeBoss.Value)) {
			gold *= 40;
		}

		savedGame.ModifyGold(gold);

		GameManager.Instance.gameplayScreen.UpdateGoldText ();
	}

	public Hero GetFirstAliveHero()
	{
		foreach (var hero in heroes) {
			if (!hero.IsDead ()) {
				return hero;
			}
		}
		return null;
	}

	/// <summary>
	/// Dead heroes are ignored, so the party advances once every living hero has reached the exit;
	/// with no living hero the check also passes.
	/// </summary>
	public void CheckHeroAtExitPoint() {
		bool atExitPoint = true;
		foreach (var hero in heroes) {
			if (!hero.IsDead () && !hero.atExitPoint) {
				atExitPoint = false;
				break;
			}
		}

		if (atExitPoint) {
			NextDungeon ();
		}
	}

	private void RandomDoorPosition() {
		List<DungeonCell> cells = new List<DungeonCell>();
		for (int x = 2; x != 8; ++x) {
			cells.Add (dungeon.grid [new RectPoint (x, 9)]);
		}

		Vector3 position = cells [UnityEngine.Random.Range (0, cells.Count)].transform.position;
		position.y -= 0.15f;
		door.transform.position = position;
	}

	public void RemoveMonster(Monster monster) {
	}

	public void RemoveUnit(Unit unitToBeRemoved) {
	}

	private HpBar FindAvailableHpBar() {
		HpBar hpBar = null;

		for (int i = 0; i != hpBars.Count; ++i) {
			if (hpBars [i].AttachedUnit == null) {
				hpBar = hpBars [i];
			}
		}

		return hpBar;
	}

	/// <summary>
	/// The loop finds the index of the first monster, so the summon is inserted just after the hero
	/// block; with no monster in units the index stays 0 and it goes to the front. The summon is
	/// placed on the cell the dungeon picks and takes an HP bar only if one is free.
	/// </summary>
	public void AddSummonUnit(Hero unitToBeAdded) {
		int lastHeroIndex = 0;

		for (int i = 0; i != units.Count; ++i) {
			if (units [i].unitType == Unit.UnitType.Monster) {
				lastHeroIndex = i;
				Debug.Log ("lastHeroIndex: " + lastHeroIndex);
				break;
			}
		}

		RectPoint position = dungeon.GetPointForSummonUnit ();
		unitToBeAdded.cellPosition = position;
		dungeon.grid [position].unit = unitToBeAdded;
		unitToBeAdded.transform.position = dungeon.grid [position].transform.position;
		unitToBeAdded.transform.SetParent (this.transform);

		heroes.Add (unitToBeAdded);
		units.Insert (lastHeroIndex, unitToBeAdded);

		HpBar hpBar = FindAvailableHpBar ();
		if (hpBar != null) {
			hpBar.AttachedUnit = unitToBeAdded;
		}

		Debug.Log ("insert: " + lastHeroIndex);
	}

	/// <summary>
	/// Checks only that the list is empty, unlike IsAllMonsterDied, which looks at each monster's
	/// dead state.
	/// </summary>
	public bool AllMonsterDie() {
		return monsters.Count == 0;
	}
		
	/// <summary>
	/// True for every floor ending in 0, which includes boss floors.
	/// </summary>
	private bool IsMiniBossLevel() {
		int dungeonFloor = GetCurrentDungeonFloor ();
		return dungeonFloor % 10 == 0; 
	}

	public bool IsBossLevel() {
		int dungeonFloor = GetCurrentDungeonFloor ();
		return dungeonFloor % 100 == 0; 
	}

	private int GetCurrentDungeonFloor() {
		return GameDataManager.Instance.GetNewSavedGame ().GetCurrentFloor ();
	}

	/// <summary>
	/// Counts by the last digit of the floor: 1–2 give 1, 3–4 give 2, 5–7 give 3, 8 gives 4 and 9
	/// gives 5. Above floor 30 one more is added except on floors ending in 0, which keep the
	/// single boss or mini-boss. E.g. floor 35 gives 3 + 1 = 4.
	/// </summary>
	public int GetTotalMonsterByDungeonFloor(int floor) {
		// per 10
		int totalMonsters = 1;

		int post = floor % 10;

		if (post == 1 || post == 2) {
			totalMonsters = 1;
		}
		if (post == 3 || post == 4) {
			totalMonsters = 2;
		}
		if (post == 5 || post == 6 || post == 7) {
			totalMonsters = 3;
		}
		if (post == 8) {
			totalMonsters = 4;
		}
		if (post == 9) {
			totalMonsters = 5;
		}

		if (floor > 30 && post != 0) {
			totalMonsters = totalMonsters + 1;
		}

		return totalMonsters;
	}

	/// <summary>
	/// Floors up to 10 are level 1; after that the level is the tens count times 6, e.g. floor 25
	/// gives 2 * 6 = 12 and floor 100 gives 60.
	/// </summary>
	public int GetMonsterLevelByDungeonFloor(int floor) {
		if (floor <= 10) {
			return 1;
		}

		return (floor / 10) * 6;
	}

	private void GenerateMonsterStats(Monster monster, int level) {
	}

	/// <summary>
	/// Clears the old monsters, then places one monster of the preset's first melee type on a
	/// random walkable cell more than two rows past the first hero and outside the zone
	/// IsCloseToHero covers.
	/// </summary>
	private void GenerateTutorialMonster() {
		Transform monsterRoot = transform.Find ("Monsters");
		foreach (Transform child in monsterRoot) {
			// Destroy is deferred by Unity, so the list is cleared separately to drop the
			// references right away.
			Destroy (child.gameObject);
		}
		monsters.Clear ();

		int dungeonFloor = GameDataManager.Instance.GetNewSavedGame ().GetCurrentFloor ();
		int monsterLevel = GetMonsterLevelByDungeonFloor (dungeonFloor);

		List<DungeonCell> cells = new List<DungeonCell>();

		foreach (RectPoint point in dungeon.grid) {
			if (point.Y <= heroes [0].cellPosition.Y + 2) {
				continue;
			}

			if (IsCloseToHero(point)) {
				continue;
			}

			DungeonCell cell = dungeon.grid [point];
			if (cell.walkable) {
				cells.Add (cell);
			}
		}

		var melee = currentDungeonPreset.meleeMonsters;

		DungeonCell randomCell = cells [UnityEngine.Random.Range (0, cells.Count)];
		randomCell.walkable = false;
		cells.Remove (randomCell);

		Monster monsterPrefab = melee [0];

		Monster monsterClone = Instantiate (monsterPrefab, randomCell.transform.position, Quaternion.identity);
		monsterClone.Init (monsterLevel, Stats.CreateBasedStats());
		monsterClone.transform.SetParent (monsterRoot);
		monsterClone.cellPosition = dungeon.map[randomCell.transform.position];
		randomCell.unit = monsterClone;

		monsters.Add (monsterClone);
	}

	/// <summary>
	/// Candidate cells are walkable and outside the hero zone. Boss and mini-boss floors use the
	/// fixed cell (4, 8), and GetTotalMonsterByDungeonFloor returns 1 for them, so they spawn one
	/// monster there.
	/// </summary>
	public void GenerateMonsters() {
		Transform monsterRoot = transform.Find ("Monsters");
		foreach (Transform child in monsterRoot) {
			Destroy (child.gameObject);
		}
		monsters.Clear ();

		int dungeonFloor = GameDataManager.Instance.GetNewSavedGame ().GetCurrentFloor ();
		int monsterLevel = GetMonsterLevelByDungeonFloor (dungeonFloor);

		List<DungeonCell> cells = new List<DungeonCell>();

		foreach (RectPoint point in dungeon.grid) {
			if (IsCloseToHero(point)) {
				continue;
			}

			DungeonCell cell = dungeon.grid [point];
			if (cell.walkable) {
				cells.Add (cell);
			}
		}

		int maxMonster = GetTotalMonsterByDungeonFloor(dungeonFloor);

		var melee = currentDungeonPreset.meleeMonsters;
		List<Monster> miniBosses = currentDungeonPreset.miniBosses;

		for (int i = 0; i != maxMonster; ++i) {
			DungeonCell randomCell;
			Monster monsterPrefab;
			if (IsBossLevel ()) {
				randomCell = dungeon.grid [new RectPoint (4, 8)];
				monsterPrefab = GameDataManager.Instance.GetBossPrefab ();
				Debug.Log ("boss level: " + monsterLevel);
			} else {
				if (IsMiniBossLevel ()) {
					randomCell = dungeon.grid [new RectPoint (4, 8)];
					monsterPrefab = miniBosses [UnityEngine.Random.Range (0, miniBosses.Count)];
					Debug.Log ("mini boss level: " + monsterLevel);
				} else {
					randomCell = cells [UnityEngine.Random.Range (0, cells.Count)];
					monsterPrefab = melee [UnityEngine.Random.Range (0, melee.Count)];
				}
			}

			// Marking the cell unwalkable and removing it from the candidates keeps two monsters
			// from sharing a cell.
			randomCell.walkable = false;
			cells.Remove (randomCell);

			Monster monsterClone = Instantiate (monsterPrefab, randomCell.transform.position, Quaternion.identity);
			monsterClone.Init (monsterLevel, Stats.CreateBasedStats());
			monsterClone.transform.SetParent (monsterRoot);
			// The grid point is looked up in dungeon.map by the cell's world position.
			monsterClone.cellPosition = dungeon.map[randomCell.transform.position];
			randomCell.unit = monsterClone;

			monsters.Add (monsterClone);
		}
	}

	/// <summary>
	/// A point on a hero's cell returns at once. Otherwise it counts as close if it is two steps
	/// away along an axis or inside the square built by the loops, whose != bounds run from -2 up
	/// to +1. E.g. a hero at (4, 1) covers x 2..5 and y -1..2, plus (6, 1) and (4, 3). The result
	/// is true if any hero matches.
	/// </summary>
	private bool IsCloseToHero(RectPoint point) {
		bool isClose = false;

		foreach (var hero in heroes) {
			if (point == hero.cellPosition) {
				return true;
			}

			RectPoint heroPos = hero.cellPosition;
			List<RectPoint> closePoints = new List<RectPoint> ();

			closePoints.Add (new RectPoint(heroPos.X - 2, heroPos.Y));
			closePoints.Add (new RectPoint(heroPos.X + 2, heroPos.Y));
			closePoints.Add (new RectPoint(heroPos.X, heroPos.Y - 2));
			closePoints.Add (new RectPoint(heroPos.X, heroPos.Y + 2));

			for (int x = heroPos.X - 2; x != heroPos.X + 2; ++x) {
				for (int y = heroPos.Y - 2; y != heroPos.Y + 2; ++y) {
					closePoints.Add (new RectPoint(x, y));
				}
			}

			foreach (var closePoint in closePoints) {
				if (point == closePoint) {
					isClose = true;
					break;
				}
			}
		}
		return isClose;
	}

	private bool IsCloseToHeroInTutorial(RectPoint point) {
		bool isClose = false;

		foreach (var hero in heroes) {
			if (point == hero.cellPosition) {
				return true;
			}

			RectPoint heroPos = hero.cellPosition;
			List<RectPoint> closePoints = new List<RectPoint> ();

			closePoints.Add (new RectPoint(heroPos.X - 2, heroPos.Y));
			closePoints.Add (new RectPoint(heroPos.X + 2, heroPos.Y));
			closePoints.Add (new RectPoint(heroPos.X, heroPos.Y - 2));
			closePoints.Add (new RectPoint(heroPos.X, heroPos.Y + 2));

			for (int x = heroPos.X - 2; x != heroPos.X + 2; ++x) {
				for (int y = heroPos.Y + 2; y != heroPos.Y + 4; ++y) {
					closePoints.Add (new RectPoint(x, y));
				}
			}

			foreach (var closePoint in closePoints) {
				if (point == closePoint) {
					isClose = true;
					break;
				}
			}
		}
		return isClose;
	}

	private void RandomMonsterPosition() {
		List<DungeonCell> cells = new List<DungeonCell>();
		foreach (RectPoint point in dungeon.grid) {
			DungeonCell cell = dungeon.grid [point];
			if (cell.walkable) {
				cells.Add (cell);
			}
		}

		DungeonCell randomCell = cells [UnityEngine.Random.Range (0, cells.Count)];
		mon.cellPosition = dungeon.map[randomCell.transform.position];
		mon.transform.position = randomCell.transform.position;
	}

	public void MoveMoster() {
		mon.MoveToHero ();
	}

	public void DestroyMonsters() {
		foreach (var monster in monsters) {
			Destroy (monster.gameObject);
		}
	}

	/// <summary>
	/// Clearing idle makes CanTouchHero return false until every monster sets idle again.
	/// </summary>
	public void PrepareMonstersToMove() {
		foreach (var monster in monsters) {
			if (!monster.IsDead()) {
				monster.idle = false;
			}
		}
	}

	public void OnNotifiedHeroGotAttack() {
		foreach (var hero in heroes) {
			hero.OnReceivedGotAttacked ();
		}
	}

	public void OnNotifiedAttack() {
		foreach (var hero in heroes) {
			hero.OnReceivedNotifyAttack();
		}

		foreach (Monster monster in monsters) {
			monster.OnReceivedNotifyAttack ();
		}
	}

	public void OnNotifiedMonsterDie(Unit deadUnit) {
		foreach (var hero in heroes) {
			hero.OnEnemyDied (deadUnit);
		}
	} 

	/// <summary>
	/// An empty hero list counts as all dead, so NextTurn then ends the game.
	/// </summary>
	private bool IsAllHeroDied() {
		bool isAllHeroIsDied = true;
		foreach (var hero in heroes) {
			if (!hero.IsDead ()) {
				isAllHeroIsDied = false;
				break;
			}
		}
		return isAllHeroIsDied;
	}

	public bool IsAllMonsterDied() {
		bool isAllMonsterIsDied = true;
		foreach (var monster in monsters) {
			if (!monster.IsDead ()) {
				isAllMonsterIsDied = false;
				break;
			}
		}
		return isAllMonsterIsDied;
	}

	private void SetEnableHpBars(bool enable) {
		foreach (HpBar bar in hpBars) {
			bar.gameObject.SetActive (enable);
		}
	}

	/// <summary>
	/// Stops at once while the game is over, the floor is changing or a wait is set. The first time
	/// all monsters are dead it switches the floor into the exit phase. The turn itself runs in a
	/// sequence after the delay, so every call re-enters through a new tween.
	/// </summary>
	public void NextTurn(float delay = 0f) {

		if (gameOver || movingToNextDungeon || haveToWaitBeforeNextMove) {
			return;
		}

		if (IsAllMonsterDied () && !updatedMovedToNewDungeon) {
			OnMovedToNewDungeon ();
		}

		Sequence sequence = DOTween.Sequence ();
		sequence.AppendCallback (() => {

			bool isAllHeroIsDied = IsAllHeroDied();

			if (!isAllHeroIsDied) {
				Unit unit = units.ElementAt(currentUnitIndex);

				// Advances and wraps the shared index. E.g. with 5 units and index 4, unit 4 acts
				// and the index becomes 5, then 0.
				currentUnitIndex = Mathf.Clamp(currentUnitIndex + 1, 0, units.Count);
				if (currentUnitIndex >= units.Count) {
					currentUnitIndex = 0;
				}

				// Dead or destroyed units keep their slot, so their turn is skipped by scheduling
				// the next one with no delay.
				if (unit == null || unit.IsDead()) {
					NextTurn(0f);
					return;
				}

				unit.NextTurn();

				// After the acting unit starts its turn, every hero gets the monster list and
				// every monster the hero list as Unit lists.
				foreach (var hero in heroes) {
					hero.OnNextTurns (monsters.Cast<Unit> ().ToList ());
				}
				foreach (var monster in monsters) {
					monster.OnNextTurns (heroes.Cast<Unit> ().ToList ());
				}

			} else {
				SetGameOver (true);
			}

		});

		sequence.SetDelay (delay);
		sequence.Play ();
	}	

	private void UpdateTouch() {
		if (!CanTouchHero ()) {
			return;
		}

		if (Input.touchCount > 0) {
			Touch touch = Input.touches [0];

			if (touch.phase == TouchPhase.Began) {
				touchOrigin = touch.position;
			} else if (touch.phase == TouchPhase.Ended && touchOrigin.x >= 0) {
				Vector2 touchEnd = touch.position;
				float x = touchEnd.x - touchOrigin.x;
				float y = touchEnd.y - touchOrigin.y;
				touchOrigin.x = -1;
				int i = 0, j = 0;

				if (Mathf.Abs (x) > Mathf.Abs (y)) {
					if (x >= touchDistance) {
						i = 1;
					} else if (x <= -touchDistance) {
						i = -1;
					}
				} else {
					if (y >= touchDistance) {
						j = 1;
					} else if (y <= -touchDistance) {
						j = -1;
				}
				}

				PrepareMonstersToMove ();
			}
		}
	}

	/// <summary>
	/// Heroes accept touch only while every monster is idle; an empty monster list allows it.
	/// </summary>
	public bool CanTouchHero()
	{
		foreach (var monster in monsters) {
			if (!monster.idle) {
				return false;
			}
		}

		return true;
	}

	void Update() {
	}

	public void ChangeHeroToMoveState() {
	}

	public void ChangeHeroToAttackState() {
	}

	/// <summary>
	/// Crits are drawn at double scale. The text is parented but keeps the given world position,
	/// and it fades over 0.3 seconds after a 0.2-second delay while rising to local y 0.35; the
	/// object is destroyed 0.4 seconds after creation.
	/// </summary>
	public void CreateTextNumber(Transform parent, string textStr, bool crit, Vector3 position, Color color) {
		TextMesh numberInstance = Instantiate(damageTextPrefab);
		if (crit) {
			numberInstance.transform.localScale = new Vector3 (2f, 2f, 2f);
		}
		numberInstance.text = textStr;
		numberInstance.color = color;
		numberInstance.transform.SetParent (parent);
		numberInstance.transform.position = position;
		numberInstance.GetComponent<MeshRenderer> ().sortingLayerName = "ui";

		numberInstance.GetComponent<MeshRenderer> ().material.DOFade (0f, 0.3f).SetDelay(0.2f);
		numberInstance.transform.DOLocalMoveY (0.35f, GameContants.Values.NUMBER_TEXT_MOVE_TIME);

		GameObject.Destroy (numberInstance.gameObject, 0.4f);
	}

	public void BackupCurrentHeroStats() {
	}

	/// <summary>
	/// DOTween.PauseAll also freezes the pending turn and transition sequences, which is how the
	/// turn loop stops while paused.
	/// </summary>
	public void SetPause(bool pause) {
		if (pause) {
			BackupCurrentHeroStats ();
			DOTween.PauseAll ();
		} else {
			DOTween.PlayAll ();
		}
	}


	/// <summary>
	/// Flags the return for the loading scene, then loads it in Single mode, which unloads the
	/// gameplay scene.
	/// </summary>
	public void BackToMainMenu() {
		GameDataManager.Instance.backFromGameplay = true;
		GameDataManager.Instance.loadingScreenType = GameContants.LOADING_SCREEN_TYPE.TO_MAIN_MENU;
		SceneManager.LoadSceneAsync (GameContants.LOADING_SCENE, UnityEngine.SceneManagement.LoadSceneMode.Single);
	}

	/// <summary>
	/// Besides storing the flag and toggling the screen, it counts a play, resets the floor, spends
	/// the free buff and saves, whatever value is passed.
	/// </summary>
	public void SetGameOver(bool gameOver) {
		this.gameOver = gameOver;
		GameManager.Instance.gameplayScreen.SetEnabledGameOverScreen (gameOver);

		GameDataManager.Instance.GetNewSavedGame().IncreasePlayTimeCounts();
		GameDataManager.Instance.GetNewSavedGame().ResetDungeonFloor ();
		GameDataManager.Instance.GetNewSavedGame ().SpendFreeBuff ();
		GameDataManager.Instance.Save ();
	}

	public void ResetGame() {
	}

	/// <summary>
	/// Turns stop and the HUD hides at once, and the reward runs after the die animation time minus
	/// two seconds. A boss key not yet in the save is recorded as defeated, and that first-kill
	/// flag goes to DropArtifact, whose -1 result means no artifact and shows the plain boss panel.
	/// </summary>
	public void UpdateBossDie(string bossKey, float dieAnimationTime) {

		SetHaveToWaitBeforeMove (true);
		SetEnableHpBars (false);
		GameManager.Instance.GetCurrentScreen<GameplayScreen> ().HidePauseAndFloor ();

		Sequence sequence = DOTween.Sequence ();
		sequence.AppendCallback (() => { 

			var gameData = GameDataManager.Instance;

			bool justDefeatedBoss = !gameData.GetNewSavedGame ().IsBossDefeated (bossKey);
			if (justDefeatedBoss) {
				gameData.GetNewSavedGame ().DefeatBoss (bossKey);
			}
			int unlockArtifactId = GameContants.DropArtifact (bossKey, justDefeatedBoss);
			if (unlockArtifactId != -1) {
				AnalyticHelper.TrackUnlockArtifact (bossKey, unlockArtifactId);
				GameManager.Instance.GetCurrentScreen<GameplayScreen> ().ShowUnlockArtifactPanel (bossKey, unlockArtifactId);
			} else {
				GameManager.Instance.GetCurrentScreen<GameplayScreen> ().ShowBossPanel(bossKey);
			}
		});
		sequence.SetDelay (dieAnimationTime-2);
		sequence.Play ();
	}


	/// <summary>
	/// Static shortcut through the singleton, so it needs Awake to have set Instance; the number is
	/// parented to the target and starts at its position.
	/// </summary>
	public static void CreateNumber(Unit target, int number, bool isCrit, Color color) {
		Vector3 position = target.transform.position;
		Instance.CreateTextNumber (target.transform, number.ToString(), isCrit, position, color);
	}
}
