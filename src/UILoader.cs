/*
 * Persistent singleton that swaps the UI under canvas: LoadUI removes every current child, then
 * instantiates the prefab matching the requested scene and parents it to the canvas.
 */
using UnityEngine;

public class UILoader : MonoBehaviour {

	[HideInInspector]
	public static UILoader Instance = null;
	public GameObject canvas;
	public GameObject loadingUI;
	public GameObject mainMenuUI;
	public GameObject gameplayUI;

	// Use this for initialization
	void Awake() 
	{
		// A second instance destroys its own object, leaving the first as Instance.
		if (Instance == null)
		{
			Instance = this;
		}
		else if (Instance != this)
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(transform.root.gameObject);
	}

	public void LoadUI(GameContants.GAME_SCENE gameScene) 
	{
		// Iterates from the last child because DestroyImmediate removes children at once, shifting
		// later indices.
		for (int i = canvas.transform.childCount - 1; i >= 0; i--) {
			DestroyImmediate(canvas.transform.GetChild(i).gameObject);
		}

		GameObject uiToLoad = null;
		switch(gameScene)
		{
			case GameContants.GAME_SCENE.LOADING_SCENE:
				uiToLoad = loadingUI;
				break;
			case GameContants.GAME_SCENE.MAIN_MENU_SCENE:
				uiToLoad = mainMenuUI;
				break;
			case GameContants.GAME_SCENE.GAMEPLAY_SCENE:
				uiToLoad = gameplayUI;
				break;
		}
		GameObject ui = GameObject.Instantiate(uiToLoad);
		ui.transform.SetParent(canvas.transform);
	}
}
