using System;
using System.IO;
using System.Linq;
using Elvavel;
using UnityEngine;
using Xunit;

// The roguelike as the player starts it (seeded), driven by keys and clicks; then the rules it rests on.
public class ElvavelSceneTests : SceneTest
{
	public ElvavelSceneTests() : base("elvavel-", offline: false, quiet: false) { }

	// The scene started with Random seeded before its first frame, which generates the cave (set up first by cave).
	static void Start(int seed = 1, Action<CaveGenerator> cave = null)
	{
		Assert.True(Player.Start("Elvavel"));
		cave?.Invoke(UnityEngine.Object.FindObjectOfType<CaveGenerator>());
		UnityEngine.Random.InitState(seed);
		Run("wait 0.1");
	}

	// Player commands; a key is followed by a frame or two, in which the turn it started ends.
	static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
		{
			Player.Execute(command, output);
			if (command.StartsWith("key"))
				Player.Execute("wait 0.05", output);
		}
		Assert.DoesNotContain("error", output.ToString());
		return output.ToString();
	}

	static Actor Hero { get { return Framework.MainActor; } }
	static Vector2 At { get { return Hero.GetPosition(); } }

	// A click on a tile, at its screen point under the camera that follows the hero.
	static string Click(int button, Vector2 tile)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(tile);
		return Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1} {2}", button, p.x, p.y));
	}

	static string Log { get { return ELVAVEL_UI.instance.messageBox.log.text; } }

	static readonly (string key, Vector2 step)[] Keys = { ("W", Vector2.up), ("S", Vector2.down), ("A", Vector2.left), ("D", Vector2.right) };

	// A goblin put beside the hero (on the first free side), as if it had walked there.
	static Actor GoblinBeside(out string key)
	{
		var side = Keys.First(k => Framework.map.IsNodeWalkable((int)(At + k.step).x, (int)(At + k.step).y));
		key = side.key;
		return Framework.CreateMapObject<Actor>(MapObject.ObjectType.Actor, "Goblin", (int)(At + side.step).x, (int)(At + side.step).y);
	}

	[Fact]
	public void TheFirstMapIsACaveFromEntranceToExitWithGoblinsAndTheHeroLitAtTheEntrance()
	{
		Start();

		Assert.Equal("Cave", ELVAVEL_UI.instance.mapName.text);
		Assert.Equal(Framework.NewMapStartPos, At);
		GeneralObject exit = UnityEngine.Object.FindObjectsOfType<GeneralObject>().Single();
		Assert.Equal("Exit", exit.name);
		Elvavel.Path path = PathFindSystem.FindPath(At, (Vector2)exit.transform.position, true);
		Assert.False(path.isPartial);
		Assert.InRange(Framework.map.registeredActorsRef.Values.Count(a => a.name == "Goblin"), 3, 5);
		// the hero's tile is lit, a tile beyond its light radius of 6 is unknown
		Map map = Framework.map;
		Assert.NotEqual(map.unknownColor, map.GetNodeAt((int)At.x, (int)At.y).geometry.GetComponent<SpriteRenderer>().color);
		Vector2 far = Enumerable.Range(0, map.width).SelectMany(x => Enumerable.Range(0, map.height).Select(y => new Vector2(x, y)))
			.First(p => Utilities.ManhattanDistance(p, At) > 12);
		Assert.Equal(map.unknownColor, map.GetNodeAt((int)far.x, (int)far.y).geometry.GetComponent<SpriteRenderer>().color);
		Assert.Contains("@", Run("show"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EachMoveIsATurnAndAGoblinInSightStepsCloserEachTurnThenAttacks()
	{
		Start();
		var (key, step) = Keys.First(k => Enumerable.Range(1, 3).All(i => Framework.map.IsNodeWalkable((int)(At + k.step * i).x, (int)(At + k.step * i).y)));
		Vector2 start = At;

		Run("key " + key);
		Assert.Equal(start + step, At);
		Click(0, start + step * 3);	// walks there by path finding, a turn a step
		Run("wait 0.5");
		Assert.Equal(start + step * 3, At);

		// a goblin three tiles back turns aggressive (within 5) and comes a tile a turn; it acts in the
		// turn's last mini turn after the hero, so a turn's step shows after the hero's next action
		Actor goblin = Framework.CreateMapObject<Actor>(MapObject.ObjectType.Actor, "Goblin", (int)start.x, (int)start.y);
		int[] distances = new int[4];
		for (int i = 0; i < 4; i++)
		{
			Run("key Space");
			distances[i] = Utilities.ManhattanDistance(goblin.GetPosition(), At);
		}
		Assert.Equal(new[] { 3, 2, 1, 1 }, distances);	// then, beside the hero, it attacks
		Assert.Contains("Goblin has hit Hero for: ", Log);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AGoblinHitUntilItDiesDropsItsLootAndItsExperienceLevelsTheHeroUp()
	{
		Start();
		string key;
		Actor goblin = GoblinBeside(out key);
		Vector2 tile = goblin.GetPosition();

		for (int i = 0; i < 12 && goblin != null; i++)
			Run("key " + key);

		Assert.True(goblin == null);	// destroyed
		Assert.Contains("Hero has killed Goblin!!!", Log);
		Assert.Contains("Level up!", Log);
		Assert.Equal(1, Hero.experienceSystem.level);
		Assert.Equal(10f, Hero.experienceSystem.experience);
		Assert.NotEmpty(Framework.map.GetNodeAt((int)tile.x, (int)tile.y).items);	// its loot
		Assert.True(Hero.statistics.health.Current < 30f);	// it hit back (a hit or an evasion of 3 tries, seeded)
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheHerosDeathEndsTheGameAndANewOneStarts()
	{
		Start();
		Actor hero = Hero;
		hero.statistics.health.SetCurrent(3f);
		string key;
		GoblinBeside(out key);

		for (int i = 0; i < 12 && hero != null; i++)
			Run("key Space");

		Assert.True(hero == null);
		Assert.NotNull(Hero);	// a new hero on a new cave
		Assert.Equal(30f, Hero.GetTotalStatistics().health.Current);
		Assert.Equal("Cave", ELVAVEL_UI.instance.mapName.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFireballFliesToTheClickedGoblinAndHitsIt()
	{
		Start();
		var (key, step) = Keys.First(k => Enumerable.Range(1, 4).All(i => Framework.map.IsNodeWalkable((int)(At + k.step * i).x, (int)(At + k.step * i).y)));
		Actor goblin = Framework.CreateMapObject<Actor>(MapObject.ObjectType.Actor, "Goblin", (int)(At + step * 4).x, (int)(At + step * 4).y);

		Click(1, goblin.GetPosition());

		Assert.Equal(15f, Hero.GetTotalStatistics().mana.Current);	// 5 mana a fireball
		Assert.True(goblin == null || goblin.GetTotalStatistics().health.Current < 12f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<AI_Spell_Fireball>());	// gone once it hit
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ItemsArePickedUpUsedOrEquippedAndCountInTheShownStatsAndOneIsDropped()
	{
		Start();
		Vector2 here = At;
		foreach (string item in new[] { "UselessBranch", "HealthPotion", "SimpleSword" })
			Framework.CreateMapObject(MapObject.ObjectType.Item, item, (int)here.x, (int)here.y);
		Hero.statistics.health.SetCurrent(15f);

		Run("key Space");	// the sword, equipped
		Assert.Equal("SimpleSword", Hero.inventory.mainHand.name);
		Assert.Equal("8", ELVAVEL_UI.instance.playerAtk.text);	// 5 + 3, shown at the turn's end
		Run("key Space");	// the potion, used up
		Assert.Equal(25f, Hero.statistics.health.Current);
		Assert.Contains("Restored 10 HP!", Log);
		Run("key Space");	// the branch, carried
		Assert.Equal(new[] { "UselessBranch" }, Hero.inventory.items.Select(i => i.name));
		Assert.Empty(Framework.map.GetNodeAt((int)here.x, (int)here.y).items);

		Run("key L");
		Assert.Empty(Hero.inventory.items);
		Assert.Equal("UselessBranch", Framework.map.GetNodeAt((int)here.x, (int)here.y).GetItem().name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheExitLoadsTheDungeonItsEntranceTheCaveAsItWasLeftAndANewStartContinues()
	{
		Start();
		Map cave = Framework.map;
		string caveLayout = Layout(cave);
		GeneralObject exit = UnityEngine.Object.FindObjectsOfType<GeneralObject>().Single();
		Vector2 exitTile = exit.transform.position;

		Click(0, exitTile);
		Run("wait 1");
		Assert.Equal(exitTile, At);
		Run("key Space");
		Assert.Equal("Dungeon", ELVAVEL_UI.instance.mapName.text);
		Assert.Equal("Entrance", Framework.map.GetNodeAt((int)At.x, (int)At.y).generalObj.name);
		Assert.True(File.Exists(System.IO.Path.Combine(dataDir, "Cave.txt")));
		Assert.Equal("CurrentMapID: 2", File.ReadAllText(System.IO.Path.Combine(dataDir, "gameInfo.txt")).Trim());

		Run("key Space");
		Assert.Equal("Cave", ELVAVEL_UI.instance.mapName.text);
		Assert.Equal(caveLayout, Layout(Framework.map));
		Assert.Equal(exitTile, At);

		// a new start continues on the cave, the hero where it was
		Player.Start("Elvavel");
		Run("wait 0.1");
		Assert.Equal("Cave", ELVAVEL_UI.instance.mapName.text);
		Assert.Equal(caveLayout, Layout(Framework.map));
		Assert.Equal(exitTile, At);
		Assert.Empty(Engine.Errors);
	}

	static string Layout(Map map)
	{
		return string.Concat(Enumerable.Range(0, map.width * map.height).Select(i => map.GetNodeAt(i % map.width, i / map.width).geometry.isSolid ? '#' : '.'));
	}

	// The rules: a small open map with the hero at (1, 0), built beside the scene's framework.
	static Map SmallMap(int width, int height, params Vector2[] walls)
	{
		Start();
		Map map = Framework.CreateMap("Small");
		map.Initialize(width, height, false, 0, Color.gray, Color.black);
		for (int x = 0; x < width; x++)
			for (int y = 0; y < height; y++)
				Framework.CreateMapObject(MapObject.ObjectType.Geometry, walls.Contains(new Vector2(x, y)) ? "Wall" : "Floor", x, y, map);
		Framework.SetAsCurrentMap(map);
		Framework.CreateMapObject(MapObject.ObjectType.Actor, "Player", 1, 0);
		return map;
	}

	[Fact]
	public void TheFieldOfViewStopsBehindAWall()
	{
		Map map = SmallMap(3, 7, new Vector2(1, 2));

		map.UpdateLights();

		Func<int, int, bool> lit = (x, y) => !map.GetNodeAt(x, y).geometry.GetComponent<SpriteRenderer>().color.Equals(Color.black);
		Assert.True(lit(1, 1));
		Assert.True(lit(1, 2));	// the wall itself
		Assert.True(lit(0, 3) && lit(2, 3));	// beside its shadow
		Assert.False(lit(1, 3) || lit(1, 4) || lit(1, 5));	// behind it
	}

	[Fact]
	public void ActorsGainEnergyEachMiniTurnAndActAtAThousandSoTwiceTheSpeedMovesTwiceATurn()
	{
		Map map = SmallMap(3, 1);
		Actor hero = Framework.MainActor;

		map.SimulateTurn();	// ten mini turns of 100 energy
		Assert.Equal(TurnBasedSystem.TurnState.ActorRequiresUserInput, map.turnState);
		Assert.Equal(1000f, hero.statistics.energy.Current);

		Assert.Equal(1, MovesInATurn(map, hero));	// a move at speed 100 costs 1000
		Assert.Equal(1, MovesInATurn(map, hero));
		hero.statistics.movementSpeed.Set(200f, 200f);
		MovesInATurn(map, hero);	// its last move already cost 500
		Assert.Equal(2, MovesInATurn(map, hero));	// at speed 200 a move costs 500
	}

	[Fact]
	public void ALineOfSightChecksEveryCellUpToALongLinesEnd()
	{
		SmallMap(30, 3, new Vector2(2, 1), new Vector2(29, 2));

		Assert.True(Framework.HasFOV(new Vector2(0, 0), new Vector2(29, 0), true, true, false));
		Assert.False(Framework.HasFOV(new Vector2(0, 1), new Vector2(29, 1), true, true, false));	// a wall on the way
		Assert.False(Framework.HasFOV(new Vector2(0, 2), new Vector2(29, 2), true, true, false));	// a wall at the end
	}

	[Fact]
	public void ACavesPatchAtItsSetPlaceHasAPathToTheEntrance()
	{
		// the treasure at the top left corner, its middle at (1, 18)
		Start(1, cave => { cave.mapPatches[0].randomizePosition = false; cave.mapPatches[0].setPosition = new Vector2(0, 17); });

		Assert.False(PathFindSystem.FindPath(Framework.NewMapStartPos, new Vector2(1, 18), true).isPartial);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GoblinsWithNoRoomBeyondTheSafeDistanceAreLeftOut()
	{
		// a 6 x 6 cave has no cell 10 steps from the entrance
		Assert.True(System.Threading.Tasks.Task.Run(() => Start(1, cave => { cave.width = cave.height = 6; cave.enemySafeSpawn = 10; }))
			.Wait(TimeSpan.FromSeconds(60)));
		Assert.Equal(new[] { "Player" }, Framework.map.registeredActorsRef.Values.Select(a => a.name));
		Assert.Empty(Engine.Errors);
	}

	// Moves (to and fro) the hero is asked for until the turn ends.
	static int MovesInATurn(Map map, Actor hero)
	{
		int moves = 0;
		while (true)
		{
			if (map.turnState == TurnBasedSystem.TurnState.ActorRequiresUserInput)
			{
				hero.SetAction<Action_MoveTo>(new Vector2(hero.GetPosition().x == 1f ? 2f : 1f, 0f));
				moves++;
			}
			map.SimulateTurn();
			if (map.turnState == TurnBasedSystem.TurnState.TurnEnded)
				return moves;
		}
	}
}
