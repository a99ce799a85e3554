using System;
using System.IO;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Controls all game related data.
/// </summary>
public class DataController : MonoBehaviour
{
    /// <summary>
    /// Keyword used for registering player data key in <c>DataItem</c>.
    /// </summary>
    public const string PLAYERDATAITEM_ID = "id";

    /// <summary>
    /// Filename of the player data file.
    /// </summary>
    public const string PLAYERSDATA_FILENAME = "PlayersData.txt";

    /// <summary>
    /// Keyword used for storing in PlayerPrefs if the player data has been loaded.
    /// </summary>
    public const string PLAYERSDATA_SAVED = "PLAYERDATASAVED";

    /// <summary>
    /// Keyword used for storing in PlayerPrefs the number of games played.
    /// </summary>
    public const string GAMESPLAYED_KEY = "GAMESPLAYED";

    /// <summary>
    /// Keyword used for storing in PlayerPrefs the best result.
    /// </summary>
    public const string BESTRESULT_KEY = "BESTRESULT_LEVEL_";

    /// <summary>
    /// Keyword used for storing in PlayerPrefs if there is a best result that
    /// needs to be synchornized.
    /// </summary>
    public const string MUSTSYNCHRONIZE_KEY = "MUSTSYNCHRONIZE_LEVEL_";

    /// <summary>
    /// <c>DataController</c> instance.
    /// </summary>
    public static DataController instance;

    /// <summary>
    /// Default texture for player avatar. Shown when there is no player texture
    /// avaible (e.g. has not been dowloaded yet).
    /// </summary>
    public Texture2D defaultPlayerTexture;

    /// <summary>
    /// Sets the time to load players data.
    /// </summary>
    public float timeToLoadPlayersData = 15f;

    /// <summary>
    /// Seconds since the last download of other players' scores. It only grows while logged in and
    /// connected. Once it passes timeToLoadPlayersData, a download starts and it goes back to zero.
    /// </summary>
    private float timer;

    private bool m_isLoaded;

    private bool m_isInitialized;

    /// <summary>
    /// True while an upload is in flight. It stops the retry loop in Update from sending a level
    /// again before the previous send has answered.
    /// </summary>
    private bool m_synchronizing;

    private bool m_downloadingData;

    /// <summary>
    /// One best result per level, indexed by level. After loadBestResults no entry is null: a level
    /// with nothing stored holds an empty DataItem.
    /// </summary>
    private DataItem[] m_bestResult;

    /// <summary>
    /// Cached leaderboard, one dictionary per level, mapping a player id to that player's best
    /// result.
    /// </summary>
    private Dictionary<string, DataItem>[] m_playersData;

    private List<Action> onDataChangeListeners;

    /// <summary>
    /// Initialize some variables.
    /// </summary>
    void Awake()
    {
        // Created in Awake rather than Start so other components can register listeners from their
        // own Start, whichever Start runs first.
        onDataChangeListeners = new List<Action>();
    }

    /// <summary>
    /// Loads player data, best results and sets some variables.
    /// </summary>
    void Start()
    {
        m_isInitialized = false;
        m_isLoaded = false;

        // Set instance.
        instance = this;

        m_synchronizing = false;
        m_downloadingData = false;

        // Load best results.
        loadBestResults();

        // Starting at the threshold makes the first logged-in frame with a positive deltaTime
        // download data at once, instead of waiting the full interval.
        timer = timeToLoadPlayersData;

        // GameController.instance must already be set here, so GameController's Start has to run
        // before this one.
        m_playersData = new Dictionary<string, DataItem>[GameController.instance.getLevelCount()];
        for (int i = 0; i < m_playersData.Length; i++)
        {
            m_playersData[i] = new Dictionary<string, DataItem>();
        }

        // A saved file, when present, replaces the empty per-level dictionaries built above.
        loadPlayersData();

        m_isLoaded = true;
    }

    /// <summary>
    /// Updates status of data. If user wants to download new data
    /// it configures to update data in a given time.
    /// </summary>
    void Update()
    {
        if (MainNetworkController.instance != null)
        {
            // Only download data if is logged in and connected with the server.
            if (MainNetworkController.instance.isLogged() && MainNetworkController.instance.isConnected())
            {
                timer += Time.deltaTime;

                // Check for levels that have not been synchronized yet.
                for (int i = 0; i < GameController.instance.getLevelCount(); i++)
                {
                    // Re-sends results whose earlier upload failed or happened while logged out.
                    // addResult is given the stored best itself. As long as comparing it with
                    // itself yields zero, the >= check lets it through. Once a send is in flight
                    // m_synchronizing stays true, so the remaining levels wait for a later frame.
                    if (!m_synchronizing && EncryptedPlayerPrefs.hasKey(MUSTSYNCHRONIZE_KEY + i))
                    {
                        addResult(getBestResult(i), i, true);
                    }
                }

                // Check if it is the time to load new data.
                if (timer > timeToLoadPlayersData)
                {
                    // The next download then comes timeToLoadPlayersData seconds later, 15 by
                    // default.
                    timer = 0;
                    m_downloadingData = true;

                    // Each downloaded level replaces the cached one. A null entry leaves that
                    // level's cache as it was.
                    MainNetworkController.instance.getPlayersData(delegate (Dictionary<string, DataItem>[] playersData)
                    {
                        m_downloadingData = false;
                        for (int i = 0; i < playersData.Length; i++)
                        {
                            if (playersData[i] != null)
                            {
                                // Loads logged user best result if it is better than the one
                                // saved in the server.
                                string userId = MainNetworkController.instance.getPlayerId();
                                // The server may hold a better score for this player than the
                                // device has, such as one reached on another device. It is taken
                                // as the local best without being uploaded back.
                                if (playersData[i].ContainsKey(userId) && playersData[i][userId].compareTo(getBestResult(i)) > 0)
                                {
                                    addResult(playersData[i][userId], i, false);
                                }

                                m_playersData[i] = playersData[i];
                            }
                        }

                        // The merged cache is written to disk before listeners run, so the file
                        // matches what they see.
                        savePlayersData();
                        foreach (Action action in onDataChangeListeners)
                        {
                            action.Invoke();    
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Must be called when <c>DataController</c> has been
    /// started.
    /// </summary>
    public void init()
    {
        // Only init Main Network Controller if it hasn't been initialized before.
        if (!m_isInitialized)
        {
            // checkLogin runs at most once, however many times init is called.
            MainNetworkController.instance.checkLogin();

            m_isInitialized = true;
        }
    }

    /// <summary>
    /// Add a listener to data has been changed event.
    /// </summary>
    /// <param name="newListenerAction">A <c>System.Action</c> to be executed.</param>
    public void addOnDataChangeListener(Action newListenerAction)
    {
        onDataChangeListeners.Add(newListenerAction);
    }

    /// <summary>
    /// Connects to the server using Main Network Controller.
    /// </summary>
    public void connectNetwork()
    {
        MainNetworkController.instance.login();
    }

    /// <summary>
    /// Returns if user is logged in with the server.
    /// </summary>
    /// <returns>If user is logged in with the server.</returns>
    public bool isLogged()
    {
        return MainNetworkController.instance.isLogged();
    }

    /// <summary>
    /// Returns if user is logging in with the server.
    /// </summary>
    /// <returns>If user is logging in with the server.</returns>
    public bool isLogging()
    {
        return MainNetworkController.instance.isLogging();
    }

    /// <summary>
    /// Returns if player is connected with the server.
    /// </summary>
    /// <returns>If is connected.</returns>
    public bool isConnected()
    {
        return MainNetworkController.instance.isConnected();
    }

    /// <summary>
    /// Returns whether is loading data or not.
    /// </summary>
    /// <returns>True if is loading data. False otherwise.</returns>
    public bool isUpdating()
    {
        return m_downloadingData || m_synchronizing;
    }

    /// <summary>
    /// Returns whether the Data Controller has been loaded or not.
    /// </summary>
    /// <returns>True is loaded object. False otherwise.</returns>
    public bool isLoaded()
    {
        return m_isLoaded;
    }

    /// <summary>
    /// Returns best result.
    /// </summary>
    /// <param name="level">Game level. 0 by default.</param>
    /// <returns>Best result in <c>DataItem</c>.</returns>
    public DataItem getBestResult(int level = 0)
    {
        // level must be from 0 to the level count minus one. Anything else throws
        // IndexOutOfRangeException.
        return m_bestResult[level];
    }

    /// <summary>
    /// Sets new best result.
    /// </summary>
    /// <param name="result">New best result in <c>DataItem</c>.</param>
    /// <param name="level">Game level. 0 by default.</param>
    public void setBestResult(DataItem result, int level = 0)
    {
        // Memory is updated first, then the same item is written to PlayerPrefs so it survives a
        // restart.
        m_bestResult[level] = result;
        saveBestResult(result, level);
    }

    /// <summary>
    /// Returns the number of games played.
    /// </summary>
    /// <returns>Number of games played.</returns>
    public int getGamesPlayedCount()
    {
        return EncryptedPlayerPrefs.getInt(GAMESPLAYED_KEY, 0);
    }

    /// <summary>
    /// Returns player id.
    /// </summary>
    /// <returns>Player id.</returns>
    public string getPlayerId()
    {
        return MainNetworkController.instance.getPlayerId();
    }

    /// <summary>
    /// Returns player name.
    /// </summary>
    /// <returns>Player name.</returns>
    public string getPlayerName()
    {
        return MainNetworkController.instance.getPlayerName();
    }

    /// <summary>
    /// Returns player data.
    /// </summary>
    /// <param name="onGetPlayerData">Action executed when player data has been downloaded.</param>
    public void getPlayerData(Action<DataItem> onGetPlayerData)
    {
        MainNetworkController.instance.getPlayerData(onGetPlayerData);
    }

    /// <summary>
    /// Returns a collection of all level best results for all downloaded players.
    /// </summary>
    /// <param name="level">Game level. 0 by default.</param>
    /// <returns>Collection of all best results.</returns>
    public Dictionary<string, DataItem> getLevelPlayersData(int level = 0)
    {
        return m_playersData[level];
    }

    /// <summary>
    /// Returns a list of all level best results for all downloaded players.
    /// </summary>
    /// <param name="level">Game level. 0 by default.</param>
    /// <returns>List of all best results.</returns>
    public List<DataItem> getLevelPlayersDataOrdered(int level = 0)
    {
        List<DataItem> listData = new List<DataItem>();
        // Writes the player id into any cached item that lacks it. This changes the cached item
        // itself, so the id is also saved to disk by the next savePlayersData.
        foreach (KeyValuePair<string, DataItem> playerData in m_playersData[level])
        {
            if (!playerData.Value.hasKey(PLAYERDATAITEM_ID))
            {
                playerData.Value.set(PLAYERDATAITEM_ID, playerData.Key);
            }

            listData.Add(playerData.Value);
        }

        // The arguments are swapped so the list runs from best to worst.
        listData.Sort(delegate(DataItem data1, DataItem data2)
        {
            return data2.compareTo(data1);
        });

        return listData;
    }

    /// <summary>
    /// Adds one more game played.
    /// </summary>
    public void addPlayedGame()
    {
        EncryptedPlayerPrefs.setInt(GAMESPLAYED_KEY, EncryptedPlayerPrefs.getInt(GAMESPLAYED_KEY, 0) + 1);
    }

    /// <summary>
    /// Adds a new result. If <c>result</c> is better than current best result,
    /// then best result is overrode.
    /// </summary>
    /// <param name="result">Game result in <c>DataItem</c>.</param>
    /// <param name="level">Game level. 0 by default.</param>
    /// <param name="uploadResult">Player best result is uploaded to the server is said result is better than the chosen ignoring the flat. True by default.</param>
    public void addResult(DataItem result, int level = 0, bool uploadResult = true)
    {
        // Only saves result if it is better or equal than last one.
        if (result.compareTo(m_bestResult[level]) >= 0)
        {
            setBestResult(result, level);

            // Sends result to server.
            if (uploadResult)
            {
                // Set before sending and cleared in the callback or in the branches below.
                m_synchronizing = true;
                if (MainNetworkController.instance.isLogged())
                {
                    MainNetworkController.instance.sendResult(level, result, delegate(bool sent)
                    {
                        if (sent)
                        {
                            // The pending flag is removed only after a confirmed send.
                            EncryptedPlayerPrefs.deleteKey(MUSTSYNCHRONIZE_KEY + level);
                            // Pushing the timer past the threshold forces a fresh download on the
                            // next logged-in frame, so the leaderboard shows the new score.
                            timer = timeToLoadPlayersData + 1;
                        }
                        else
                        {
                            // Marks the level as pending. Update keeps retrying it while logged in
                            // and connected.
                            EncryptedPlayerPrefs.setInt(MUSTSYNCHRONIZE_KEY + level, 1);
                        }

                        m_synchronizing = false;
                    });
                }
                else
                {
                    // Logged out: the result stays pending until Update sees a login.
                    EncryptedPlayerPrefs.setInt(MUSTSYNCHRONIZE_KEY + level, 1);
                    m_synchronizing = false;
                }
            }
        }
        else
        {
            // A worse result is neither saved nor sent.
            m_synchronizing = false;
        }
    }

    /// <summary>
    /// Sends a notification to other player with a message.
    /// </summary>
    /// <param name="userId">Other player id.</param>
    /// <param name="message">Message to be sent.</param>
    public void sendNotification(string userId, string message)
    {
        if (MainNetworkController.instance.isLogged())
        {
            MainNetworkController.instance.sendNotification(userId, message);
        }
    }

    /// <summary>
    /// Downloads and serves player avatar (asynchronous).
    /// </summary>
    /// <param name="playerData">Player data in <c>DataItem</c>.</param>
    /// <param name="onGetPlayerAvatarTexture">Action executed when avatar has been downloaded.</param>
    public void getPlayerAvatarTexture(DataItem playerData, Action<Texture2D> onGetPlayerAvatarTexture = null)
    {
        if (playerData.hasKey("image"))
        {
            // A missing "defaultImage" counts as false. Only an explicit true skips the download.
            if (!playerData.hasKey("defaultImage") || playerData.get<bool>("defaultImage") == false)
            {
                Utils.Image.downloadImage(playerData.get<String>("image"), onGetPlayerAvatarTexture, true);
            }
            else if (onGetPlayerAvatarTexture != null)
            {
                onGetPlayerAvatarTexture(defaultPlayerTexture);
            }
        }
        else if (onGetPlayerAvatarTexture != null)
        {
            onGetPlayerAvatarTexture(defaultPlayerTexture);
        }
    }

    /// <summary>
    /// Loads best result from local.
    /// </summary>
    private void loadBestResults()
    {
        // Storage layout for level i: "BESTRESULT_LEVEL_<i>KEYS" holds the comma-separated field
        // names, and each field is stored under "BESTRESULT_LEVEL_<i>KEY_<name>_<type>". For level
        // 2 with an int field "points", the value sits under "BESTRESULT_LEVEL_2KEY_points_int".
        m_bestResult = new DataItem[GameController.instance.getLevelCount()];
        for (int i = 0; i < m_bestResult.Length; i++)
        {
            m_bestResult[i] = new DataItem();
            if (EncryptedPlayerPrefs.hasKey(BESTRESULT_KEY + i + "KEYS"))
            {
                string[] keyArray = EncryptedPlayerPrefs.getString(BESTRESULT_KEY + i + "KEYS").Split(',');
                foreach (string key in keyArray)
                {
                    string actualKey = BESTRESULT_KEY + i + "KEY_" + key;
                    // Types are tried in the order int, float, bool, string. A listed name with no
                    // stored value under any suffix is skipped.
                    if (EncryptedPlayerPrefs.hasKey(actualKey + "_int"))
                    {
                        m_bestResult[i].set(key.Replace("_int", ""), EncryptedPlayerPrefs.getInt(actualKey + "_int"));
                    }
                    else if (EncryptedPlayerPrefs.hasKey(actualKey + "_float"))
                    {
                        m_bestResult[i].set(key.Replace("_float", ""), EncryptedPlayerPrefs.getFloat(actualKey + "_float"));
                    }
                    else if (EncryptedPlayerPrefs.hasKey(actualKey + "_bool"))
                    {
                        // Bools are stored as 1 or 0.
                        m_bestResult[i].set(key.Replace("_bool", ""), EncryptedPlayerPrefs.getInt(actualKey + "_bool") != 0);
                    }
                    else if (EncryptedPlayerPrefs.hasKey(actualKey + "_string"))
                    {
                        m_bestResult[i].set(key.Replace("_string", ""), EncryptedPlayerPrefs.getString(actualKey + "_string"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Saves best result in local.
    /// </summary>
    /// <param name="result">Best result in <c>DataItem</c>.</param>
    /// <param name="level">Game level.</param>
    private void saveBestResult(DataItem result, int level)
    {
        // Builds the comma list of field names. For example, fields points and time give
        // "points,time".
        string keyString = string.Empty;
        Dictionary<string, object> resultTable = result.getDictionary();
        foreach (KeyValuePair<string, object> keyValuePair in resultTable)
        {
            if (keyString.Length > 0)
            {
                keyString = keyString + "," + keyValuePair.Key;
            }
            else
            {
                keyString = keyString + keyValuePair.Key;
            }

            if (keyValuePair.Value is int)
            {
                EncryptedPlayerPrefs.setInt(BESTRESULT_KEY + level + "KEY_" + keyValuePair.Key + "_int", (int)keyValuePair.Value);
            }
            else if (keyValuePair.Value is float)
            {
                EncryptedPlayerPrefs.setFloat(BESTRESULT_KEY + level + "KEY_" + keyValuePair.Key + "_float", (float)keyValuePair.Value);
            }
            else if (keyValuePair.Value is bool)
            {
                EncryptedPlayerPrefs.setInt(BESTRESULT_KEY + level + "KEY_" + keyValuePair.Key + "_bool", (bool)keyValuePair.Value ? 1 : 0);
            }
            else
            {
                // Any value that is not int, float or bool goes through the string cast. Values
                // must therefore be one of these four types, or the cast throws
                // InvalidCastException.
                EncryptedPlayerPrefs.setString(BESTRESULT_KEY + level + "KEY_" + keyValuePair.Key + "_string", (string)keyValuePair.Value);
            }
        }

        // The name list is written last. Only the names listed in it are read back, so fields left
        // from an earlier best with other names are ignored.
        EncryptedPlayerPrefs.setString(BESTRESULT_KEY + level + "KEYS", keyString);
    }

    /// <summary>
    /// Loads player data from local.
    /// </summary>
    private void loadPlayersData()
    {
        // Both the PlayerPrefs flag and the file must exist. Otherwise the empty per-level
        // dictionaries from Start stay.
        if (EncryptedPlayerPrefs.hasKey(PLAYERSDATA_SAVED) && File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + PLAYERSDATA_FILENAME))
        {
            // File layout: a JSON array indexed by level. Each element is an object mapping a
            // player id to an object whose keys are "<field>_<type>", such as {"points_int": 120}.
            // A level missing from the file reads as an empty object.
            JSONArray playerDataJSON = (JSONArray)JSONNode.LoadFromFile(Application.persistentDataPath + Path.DirectorySeparatorChar + PLAYERSDATA_FILENAME);

            Dictionary<string, DataItem>[] playersData = new Dictionary<string, DataItem>[GameController.instance.getLevelCount()];
            for (int i = 0; i < playersData.Length; i++)
            {
                Dictionary<string, DataItem> playersLevelData = new Dictionary<string, DataItem>();
                foreach (string playerId in playerDataJSON[i].Keys)
                {
                    DataItem playerLevelData = new DataItem();
                    foreach (string key in playerDataJSON[i][playerId].Keys)
                    {
                        // The suffix decides the type. Keys without one of the four suffixes are
                        // dropped.
                        if (key.EndsWith("_int"))
                        {
                            playerLevelData.set(key.Replace("_int", ""), playerDataJSON[i][playerId][key].AsInt);
                        }
                        else if (key.EndsWith("_float"))
                        {
                            playerLevelData.set(key.Replace("_float", ""), playerDataJSON[i][playerId][key].AsFloat);
                        }
                        else if (key.EndsWith("_bool"))
                        {
                            playerLevelData.set(key.Replace("_bool", ""), playerDataJSON[i][playerId][key].AsBool);
                        }
                        else if (key.EndsWith("_string"))
                        {
                            playerLevelData.set(key.Replace("_string", ""), playerDataJSON[i][playerId][key].Value);
                        }
                    }

                    playersLevelData.Add(playerId, playerLevelData);
                }

                playersData[i] = playersLevelData;
            }

            m_playersData = playersData;
        }
    }

    /// <summary>
    /// Saves player data in local.
    /// </summary>
    private void savePlayersData()
    {
        // Mirrors loadPlayersData: each value is written under its name plus a type suffix.
        JSONArray playerDataJSON = new JSONArray();
        for (int j = 0; j < m_playersData.Length; j++)
        {
            JSONClass playersData = new JSONClass();

            foreach (KeyValuePair<string, DataItem> playerData in m_playersData[j])
            {
                JSONClass playerDataItemJSON = new JSONClass();
                foreach (KeyValuePair<string, object> keyValuePair in playerData.Value.getDictionary())
                {
                    if (keyValuePair.Value is int)
                    {
                        playerDataItemJSON[keyValuePair.Key + "_int"].AsInt = (int)keyValuePair.Value;
                    }
                    else if (keyValuePair.Value is float)
                    {
                        playerDataItemJSON[keyValuePair.Key + "_float"].AsFloat = (float)keyValuePair.Value;
                    }
                    else if (keyValuePair.Value is bool)
                    {
                        playerDataItemJSON[keyValuePair.Key + "_bool"].AsBool = (bool)keyValuePair.Value;
                    }
                    else
                    {
                        // The same four-type rule as in saveBestResult applies here.
                        playerDataItemJSON[keyValuePair.Key + "_string"] = (string)keyValuePair.Value;
                    }
                }

                playersData.Add(playerData.Key, playerDataItemJSON);
            }

            playerDataJSON.Add(playersData);
        }

        playerDataJSON.SaveToFile(Application.persistentDataPath + Path.DirectorySeparatorChar + PLAYERSDATA_FILENAME);

        // The flag is set only after the file has been written, and loadPlayersData needs it
        // before reading the file. Only its presence matters, not its value.
        EncryptedPlayerPrefs.setInt(PLAYERSDATA_SAVED, 0);
    }
}
