/*
 * Waits for two startup tasks, in-app purchase setup and Play Games sign-in, before moving to the
 * party screen. Each task has a flag in finishLoading, and both success and failure mark it done.
 * FinishInitialization opens the party screen once every flag is true, and a successful purchase
 * setup also restores saved-game state from the returned products.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LoadingScreen : GameScreen, PurchaseManager.QueryPurchaseListener
{
	readonly string IN_APP_INITIALZATION = "IN_APP_INITIALZATION";
	readonly string PLAY_GAME_INITIALZATION = "PLAY_GAME_INITIALZATION";

    Dictionary<string, bool> finishLoading = new Dictionary<string, bool>();

	protected override void Start()
	{
		base.Start();

		this.finishLoading.Add(this.IN_APP_INITIALZATION, false);
		this.finishLoading.Add(this.PLAY_GAME_INITIALZATION, false);
	}

	// callback
	public void LoadMainMenu()
	{
		GameManager.Instance.StartMainMenuScreen();
		Debug.Log("Load main menu");
	}

	public void LoadGameplay() {
		GameManager.Instance.StartGameplayScreen();
	}

	/// <summary>
	/// Offline skips both setups and goes straight to the party screen; online, a setup already done
	/// counts as finished at once, so Start must have added the keys before this runs.
	/// </summary>
	public void LoadPartyScren() {
		// in app product manager

        if (Application.internetReachability != NetworkReachability.NotReachable)
        { 
            Debug.Log("Has internet");
            if (!PurchaseManager.Instance.IsInitialized())
                PurchaseManager.Instance.InitializePurchasing(this);
            else
                this.FinishInitialization(IN_APP_INITIALZATION);

            if (!GooglePlayGameManager.Instance.HasSignedIn())
                GooglePlayGameManager.Instance.SignIn(FinishSignInPlayGame);
            else
                this.FinishInitialization(PLAY_GAME_INITIALZATION);
        }
        else
        {
            Debug.Log("Doesn't has internet");
            GameManager.Instance.StartPartyScreen();
        }

	}

	private void FinishInitialization(string key) {
		Debug.Log("finish: " + key);
		this.finishLoading[key] = true;

		// All flags are ANDed together. If only the purchase setup has finished, the flags are
		// true and false, so nothing happens; the sign-in callback then makes both true and opens
		// the party screen.
		bool startNewScreen = true;
		foreach (KeyValuePair<string, bool> item in this.finishLoading) {
			startNewScreen &= item.Value;
		}

		if (startNewScreen) {
			GameManager.Instance.StartPartyScreen();
		}
	}

	//
	// IAP Initialization callback
	//
	
    public void OnSucess(Product[] products)
    {
		NewSavedGame savedGame = GameDataManager.Instance.GetNewSavedGame();
		savedGame.ApplySaveFromPurchase(products);
		this.FinishInitialization(IN_APP_INITIALZATION);
    }

	/// <summary>
	/// A failed purchase setup still counts as finished, so loading is not held up.
	/// </summary>
	public void OnFailure()
	{
		Debug.Log("Fail");
		this.FinishInitialization(IN_APP_INITIALZATION);
	}

	/// <summary>
	/// The sign-in result is ignored, so a failed sign-in still lets loading finish.
	/// </summary>
	private void FinishSignInPlayGame(bool success)
    {
		this.FinishInitialization(PLAY_GAME_INITIALZATION);
    }
}
