// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): sign-in as a local player on a later frame, and the saved-game client.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>Test/host setting: sign-in fails. The environment setting GAME_SIGNIN_FAIL=1 does the same.</summary>
        public static bool FailSignInForTest;

        public static bool DebugLogEnabled { get; set; }

        private static PlayGamesPlatform instance;

        private readonly LocalUser user = new LocalUser();
        private readonly SavedGameClient savedGame = new SavedGameClient();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public ISavedGameClient SavedGame
        {
            get { return savedGame; }
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            Later(() =>
            {
                bool success = !FailSignInForTest && Environment.GetEnvironmentVariable("GAME_SIGNIN_FAIL") != "1";
                user.authenticated = success;
                Engine.Log("play games: sign-in " + (success ? "succeeded as a local player" : "failed"));
                callback(success);
            });
        }

        // This stand-in's state is cleared at each Engine.Reset.
        static PlayGamesPlatform()
        {
            Engine.Resetting += OnResetting;
        }

        /// <summary>Runs the action on a later frame, as the service would answer.</summary>
        internal static void Later(Action action)
        {
            Engine.Later(action);
        }

        private static void OnResetting()
        {
            instance = null;
            Social.Active = null;
            FailSignInForTest = false;
            DebugLogEnabled = false;
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
        }
    }
}
