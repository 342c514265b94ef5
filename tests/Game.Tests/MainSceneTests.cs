using System;
using System.IO;
using UnityEngine;
using Xunit;

// Issue 9: the Main scene starts as the player starts it and reaches the party screen with the castle and its knight,
// offline and online; a second start finds the same save.
public class MainSceneTests : IDisposable
{
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "main-scene-" + Guid.NewGuid().ToString("N"));

	public MainSceneTests()
	{
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		Engine.Reset();
		Directory.Delete(dataDir, true);
	}

	static void Start()
	{
		Engine.Reset();
		Assert.True(Scenes.Build("Main"));
		Engine.Run(6f);
	}

	// The first start plays the merchant-meets-knight tutorial: the knight comes through the portal at its fifth line.
	static Hero KnightAfterTutorialIntro()
	{
		ConversationDialog dialog = GameManager.Instance.GetCurrentScreen<PartyScreen>().conversationDialog;
		Assert.True(dialog.IsShowing());
		for (int i = 0; i < 4; i++)
		{
			dialog.nextButton.onClick.Invoke();
			Engine.Frame();
		}
		return GameManager.Instance.GetCastle().GetKnight();
	}

	[Theory]
	[InlineData("1")]
	[InlineData(null)]
	public void StartsOnThePartyScreenWithTheCastleAndItsKnight(string offline)
	{
		Environment.SetEnvironmentVariable("GAME_OFFLINE", offline);
		Start();

		PartyScreen party = GameManager.Instance.GetCurrentScreen<PartyScreen>();
		Assert.NotNull(party);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<PartyScreen>());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<CastleBuilder>());
		Assert.Equal("0", party.goldText.text);

		Hero knight = KnightAfterTutorialIntro();
		Assert.Equal(GameContants.HeroClass.Knight.Value, knight.heroClass);
		Assert.True(knight.gameObject.activeInHierarchy);
		Assert.Same(GameManager.Instance.GetCastle().transform, knight.transform.parent);

		// the tutorial's end is kept in the save, so a second start goes straight to the castle's heroes
		party.conversationDialog.skipButton.onClick.Invoke();
		Engine.Frame();
		Assert.True(File.Exists(Path.Combine(dataDir, "NewSavedGame.json")));
		Start();
		Assert.True(GameDataManager.Instance.GetNewSavedGame().IsTutorialFinish(GameContants.Tutorial.MerchantMeetsKnight.Value));
		Assert.Equal(GameContants.HeroClass.Knight.Value, GameManager.Instance.GetCastle().GetKnight().heroClass);
	}
}
