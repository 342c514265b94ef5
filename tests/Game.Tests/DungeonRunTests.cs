using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class DungeonRunTests : IDisposable
{
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "dungeon-run-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter screen = new StringWriter();
	readonly ITestOutputHelper log;

	public DungeonRunTests(ITestOutputHelper log)
	{
		this.log = log;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		Debug.Quiet = true;
	}

	public void Dispose()
	{
		Engine.Reset();
		Debug.Quiet = false;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		Directory.Delete(dataDir, true);
	}

	void Play(params string[] lines)
	{
		foreach (string line in lines)
		{
			Assert.True(Player.Execute(line, screen));
		}
	}

	NewSavedGame Party(int level, int seed, bool tutorial, params string[] classes)
	{
		Assert.True(Player.Start("Main"));
		Play("wait 6", "click Skip", "tap Knight(Clone)", "call HirePanel.Hire", "wait 1");
		NewSavedGame game = GameDataManager.Instance.GetNewSavedGame();
		foreach (string c in classes)
		{
			game.UnlockHero(c);
			game.AssignHeroToPartySlot(c, c);
		}
		foreach (string c in game.heroLevels.Keys.ToList())
		{
			game.heroLevels[c] = level;
		}
		if (!tutorial)
		{
			game.FinishTutorial(GameContants.Tutorial.FirstFight.Value);
		}
		UnityEngine.Random.InitState(seed);
		return game;
	}

	[Theory]
	[InlineData(1, 1, "")]
	[InlineData(2, 30, "PRIEST,ARCHER,WIZARD")]
	[InlineData(3, 30, "THIEF,BARBARIAN,DRUID")]
	[InlineData(4, 30, "PALADIN,TEMPLAR,NECROMANCER")]
	[InlineData(5, 60, "PRIEST,DRUID,NECROMANCER")]
	public void Probe(int seed, int level, string classes)
	{
		NewSavedGame game = Party(level, seed, false, classes.Split(',', StringSplitOptions.RemoveEmptyEntries));
		Play("call PartyScreen.OpenPromptPlayPanel", "wait 1", "call DungeonFloorPanel.Go", "wait 6");
		for (int i = 0; i < 60; i++)
		{
			Play("wait 5");
			var gm = GameplayManager.Instance;
			string units = gm == null ? "-" : string.Join(" ", gm.heroes.Concat<Unit>(gm.monsters).Select(u => u.name + ":" + (int)u.currentStats.health.Current + "/" + (int)u.currentStats.health.Max));
			log.WriteLine($"t{i} floor {game.GetCurrentFloor()} max {game.GetMaxReachFloor()} gold {game.GetGold()} {units}");
			if (Engine.Errors.Count > 0) break;
			if (gm != null && GameManager.Instance.gameplayScreen.gameOverPanel.gameObject.activeSelf) break;
		}
		foreach (string e in Engine.Errors.Take(3)) log.WriteLine(e);
		Assert.Empty(Engine.Errors);
	}
}
