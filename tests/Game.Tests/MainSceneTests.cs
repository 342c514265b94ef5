using System;
using UnityEngine;
using Xunit;

// The Main scene, built as the player builds it, reaches the party screen with the castle and its knight,
// offline and online; a second start finds the same save.
public class MainSceneTests : SceneTest
{
	public MainSceneTests() : base("main-scene-", offline: false, quiet: false) { }

	static PartyScreen Start()
	{
		Engine.Reset();
		Assert.True(Scenes.Build("Main"));
		Engine.Run(6f);
		Assert.Empty(Engine.Errors);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<PartyScreen>());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<CastleBuilder>());
		return GameManager.Instance.GetCurrentScreen<PartyScreen>();
	}

	[Theory]
	[InlineData("1")]
	[InlineData(null)]
	public void StartsOnThePartyScreenWithTheCastleAndItsKnight(string offline)
	{
		Environment.SetEnvironmentVariable("GAME_OFFLINE", offline);
		PartyScreen party = Start();
		Assert.Equal("0", party.goldText.text);

		// a new save plays the first tutorial: the knight comes through the portal at its fifth line
		Assert.True(party.conversationDialog.IsShowing());
		for (int i = 0; i < 4; i++)
		{
			party.conversationDialog.nextButton.onClick.Invoke();
			Engine.Frame();
		}
		Hero knight = GameManager.Instance.GetCastle().GetKnight();
		Assert.Equal(GameContants.HeroClass.Knight.Value, knight.heroClass);
		Assert.True(knight.gameObject.activeInHierarchy);

		// skipping finishes the tutorial in the save; the second start finds it and the gold kept there
		party.conversationDialog.skipButton.onClick.Invoke();
		GameDataManager.Instance.GetNewSavedGame().ModifyGold(25);
		GameDataManager.Instance.Save();
		party = Start();
		Assert.True(GameDataManager.Instance.GetNewSavedGame().IsTutorialFinish(GameContants.Tutorial.MerchantMeetsKnight.Value));
		Assert.False(party.conversationDialog.IsShowing());
		Assert.Equal("25", party.goldText.text);

		// the castle's knight walks about
		knight = GameManager.Instance.GetCastle().GetKnight();
		Vector3 start = knight.transform.position;
		bool moved = false;
		for (int frame = 0; frame < 600 && !moved; frame++)
		{
			Engine.Frame();
			moved = knight.transform.position != start;
		}
		Assert.True(moved);
		Assert.Empty(Engine.Errors);
	}
}
