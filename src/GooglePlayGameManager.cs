/*
 * Signs the player in to Google Play Games and moves the game's save string to and from cloud
 * saved games, reporting progress to one optional listener. Init activates the platform with saved
 * games enabled, and the casts of Social.Active below depend on it. A save and a load both open a
 * file with SavedGameOpened as the callback. The shared saveGameState field, set just before each
 * open, decides whether that callback commits the current save string or reads the file's bytes.
 * When the player is not signed in, a save or a picker request signs in first and calls itself
 * again on success; a failed sign-in, open, read or write ends in OnFailure.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GooglePlayGameManager : MonoBehaviour
{
    /// <summary>
    /// Base file name; GetSaveFileName appends the local time, so saves made in different seconds
    /// get different file names.
    /// </summary>
    private string fileName = "dunidle-saved";

    /// <summary>
    /// Shared by every open: a request started before the previous open's callback runs changes
    /// which branch that callback takes.
    /// </summary>
    private SaveGameState saveGameState;

    /// <summary>
    /// Holds the last string encoded by ToBytes, or a non-empty string taken in by MergeWith.
    /// </summary>
    private string saveString;

    [HideInInspector]
    public static GooglePlayGameManager Instance;

    /// <summary>
    /// Optional; each notification is skipped while this is null.
    /// </summary>
    private LoadSaveGameListener loadSaveGameListener;

    /// <summary>
    /// The first instance becomes Instance and later copies destroy themselves without keeping
    /// their root.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(transform.root.gameObject);
    }

    /// <summary>
    /// Builds a configuration with saved games enabled, turns on the plugin's debug logging and
    /// makes Play Games the active Social platform.
    /// </summary>
    public void Init()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

    }

    public bool HasSignedIn()
    {
        return PlayGamesPlatform.Instance.localUser.authenticated;
    }

    /// <summary>
    /// The result arrives later through the callback as true or false.
    /// </summary>
    public void SignIn(Action<bool> callback)
    {
        PlayGamesPlatform.Instance.Authenticate(callback, false);
    }

    public void SetLoadSaveGameListener(LoadSaveGameListener loadSaveGameListener)
    {
        this.loadSaveGameListener = loadSaveGameListener;
    }

    #region Google Play Game SavedGame Function

    /// <summary>
    /// OnWaitedSave fires before the sign-in check, so after a successful sign-in the retry sends
    /// it a second time. Writing itself happens in SavedGameOpened once the file opens.
    /// </summary>
    public void SaveToCloud()
    {
        if (loadSaveGameListener != null)
        {
            loadSaveGameListener.OnWaitedSave();
        }

        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // Must be set before the open call, because the open's callback reads it.
            saveGameState = SaveGameState.Save;
            PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
            platform.SavedGame.OpenWithAutomaticConflictResolution(GetSaveFileName(), DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
        }
        else
        {
            Debug.Log("Not authenticated!");
            // A successful sign-in runs the whole method again; a failed one reports OnFailure and
            // stops.
            SignIn(success =>
            {
                if (success)
                {
                    SaveToCloud();
                }
                else
                {
                    if (loadSaveGameListener != null)
                    {
                        loadSaveGameListener.OnFailure();
                    }
                }
            });
        }
    }
    /// <summary>
    /// Opens the platform picker with up to 100 saves listed, no create-new option and deletion
    /// allowed; the picker's result goes to SaveGameUICallback.
    /// </summary>
    public void ShowCloudSave()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.SavedGame.ShowSelectSavedGameUI("Dunidle - Saves",
                100u, false, true, SaveGameUICallback);
        }
        else
        {
            Debug.Log("Not authenticated!");
            SignIn(success =>
            {
                if (success)
                {
                    ShowCloudSave();
                }
                else
                {
                    if (loadSaveGameListener != null)
                    {
                        loadSaveGameListener.OnFailure();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Only a selected save starts a load; any other status, such as closing the picker, returns
    /// without calling the listener.
    /// </summary>
    private void SaveGameUICallback(SelectUIStatus status, ISavedGameMetadata metadata)
    {
        if (status.Equals(SelectUIStatus.SavedGameSelected))
        {
            if (loadSaveGameListener != null)
            {
                loadSaveGameListener.OnWaitedLoad();
            }

            // Marks the pending open as a read, then opens the picked file by its name.
            saveGameState = SaveGameState.Read;

            PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
            platform.SavedGame.OpenWithAutomaticConflictResolution(metadata.Filename, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
        }

    }
    /// <summary>
    /// A failed open is logged and ends with OnFailure.
    /// </summary>
    private void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata metaData)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
            if (saveGameState.Equals(SaveGameState.Save))
            {
                // Fetches a fresh save string from GameDataManager and encodes it as UTF-8, with a
                // description such as "Universe 3, Floor 42".
                byte[] myData = ToBytes();

                string desc = GetSavedDescription();

                SavedGameMetadataUpdate updatedMetadata = new SavedGameMetadataUpdate.Builder().WithUpdatedDescription(desc)
                    .Build();

                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(metaData, updatedMetadata, myData, SavedGameWritten);
            }
            else if (saveGameState.Equals(SaveGameState.Read))
            {
                // Reads the whole file; ReadSaveGame decodes it and passes the text on.
                PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(metaData, ReadSaveGame);
            }


        }
        else
        {
            // handle error
            Debug.LogWarning("Error opening game: " + status);
            if (loadSaveGameListener != null)
            {
                loadSaveGameListener.OnFailure();
            }
        }

    }

    /// <summary>
    /// Decodes the bytes as UTF-8 and loads the text into GameDataManager before OnFinishedLoad
    /// fires.
    /// </summary>
    private void ReadSaveGame(SavedGameRequestStatus status, byte[] data)
    {
        if (status.Equals(SavedGameRequestStatus.Success))
        {
            // handle processing the byte array data	
            string stringFromSave = FromBytes(data);
            GameDataManager.Instance.LoadFromCloud(stringFromSave);
            Debug.Log("string data: " + stringFromSave);

            if (loadSaveGameListener != null)
            {
                loadSaveGameListener.OnFinishedLoad();
            }

        }
        else
        {
            // handle error
            if (loadSaveGameListener != null)
            {
                loadSaveGameListener.OnFailure();
            }
        }
    }

    /// <summary>
    /// On success the picker is shown again before OnFinishedSave fires.
    /// </summary>
    private void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {

        if (status == SavedGameRequestStatus.Success)
        {
            ShowCloudSave();
            Debug.Log("Game " + game.Description + " written");
            if (loadSaveGameListener != null)
            {
                loadSaveGameListener.OnFinishedSave();
            }
        }
        else
        {
            Debug.LogWarning("Error saving game: " + status);
            if (loadSaveGameListener != null)
            {
                loadSaveGameListener.OnFailure();
            }
        }
    }

    /// <summary>
    /// Handles outcomes as ReadSaveGame does, but sends the bytes through ProcessCloudData into
    /// saveString instead of into GameDataManager.
    /// </summary>
    private void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("SaveGameLoaded, success=" + status);
            ProcessCloudData(data);

            if (loadSaveGameListener != null)
            {
                loadSaveGameListener.OnFinishedLoad();
            }
        }
        else
        {
            Debug.LogWarning("Error reading game: " + status);
            if (loadSaveGameListener != null)
            {
                loadSaveGameListener.OnFailure();
            }
        }
    }

    /// <summary>
    /// A null array means nothing has been stored yet and leaves saveString unchanged.
    /// </summary>
    private void ProcessCloudData(byte[] cloudData)
    {
        if (cloudData == null)
        {
            Debug.Log("No data saved to the cloud yet...");
            return;
        }

        Debug.Log("Decoding cloud data from bytes.");
        string stringFromCloud = FromBytes(cloudData);
        Debug.Log("Merging with existing game progress.");
        MergeWith(stringFromCloud);
    }

    /// <summary>
    /// Only a non-empty string replaces saveString; an empty one is logged and dropped.
    /// </summary>
    private void MergeWith(string other)
    {
        if (other != string.Empty)
        {
            saveString = other;
        }
        else
        {
            Debug.Log("Loaded save string doesn't have any content");
        }
    }

    /// <summary>
    /// Replaces saveString with GameDataManager's current string before encoding it.
    /// </summary>
    private byte[] ToBytes()
    {
        saveString = GameDataManager.Instance.GetSaveString();
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(saveString);
        return bytes;
    }

    private string FromBytes(byte[] bytes)
    {
        string text = System.Text.Encoding.UTF8.GetString(bytes);
        return text;
    }

    private string GetSavedDescription()
    {
        int universe = GameDataManager.Instance.GetNewSavedGame().currentUniverse;
        int floor = GameDataManager.Instance.GetNewSavedGame().GetMaxReachFloor();

        return string.Format("Universe {0}, Floor {1}", universe, floor);
    }

    private string GetSaveFileName()
    {

        // Appends the local time as fourteen digits, year down to second.
        return fileName + "-" + DateTime.Now.ToString("yyyyMMddHHmmss");
    }

    /// <summary>
    /// The field's default value is Save, the first member, until a read sets Read.
    /// </summary>
    private enum SaveGameState
    {
        Save,
        Read
    };

    #endregion


    /// <summary>
    /// OnWaited methods fire when a request starts, OnFinished methods when it completes, and
    /// OnFailure on any failed step.
    /// </summary>
    public interface LoadSaveGameListener
    {
        void OnWaitedSave();

        void OnWaitedLoad();

        void OnFinishedSave();

        void OnFinishedLoad();

        void OnFailure();
    }
}
