// Stand-in for Unity's engine (UnityEngine.SceneManagement): a scene load happens at the end of the frame through Engine.SceneLoader.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public static class SceneManager
	{
		// Single: every scene root not kept by DontDestroyOnLoad is destroyed first.
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			Engine.RequestScene(sceneName, mode == LoadSceneMode.Additive);
			return new AsyncOperation();
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }

		// Engine.SceneNames stands in for the build settings' scene list.
		static string NameOf(int index)
		{
			return index >= 0 && index < Engine.SceneNames.Length ? Engine.SceneNames[index] : index.ToString();
		}
	}
}
