// Stand-in for Unity's engine (UnityEngine.Application, NetworkReachability, RuntimePlatform, Screen, SleepTimeout): an Android phone; data folder and network from the environment.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		// Host API: every URL OpenURL was given since the last Engine.Reset.
		public static readonly List<string> OpenedUrls = new List<string>();

		// GAME_DATA_DIR, else ~/.local/share/Game; read at each use, made if missing.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		// GAME_OFFLINE=1: no network.
		public static NetworkReachability internetReachability
		{
			get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Engine.Log("OpenURL " + url);
		}
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		// The simulated screen (Camera.ScreenWidth x Camera.ScreenHeight pixels).
		public static int width { get { return Camera.ScreenWidth; } }
		public static int height { get { return Camera.ScreenHeight; } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
