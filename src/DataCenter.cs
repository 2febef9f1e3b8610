/*
 * Persistent singleton holding the game configuration and the player's saved state, backed by a
 * local SQLite profile database and PlayerPrefs. Awake copies the bundled database to the
 * persistent data path on first run and opens it. Init then loads the Profile, overlays unlocks,
 * equipped items, achievement counts and power-up counts from the database onto the GameData
 * passed in, reads the PlayerPrefs flags and subscribes to purchase results. Unlocks and prop
 * changes write to the database at once, while achievement counts change only in memory until
 * UpdateAchievement runs, at the latest in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using LitJson;
using Mono.Data.Sqlite;
using UnityEngine;

public class DataCenter : MonoBehaviour
{
    public static DataCenter Instance;

    //configuare from Json
    private GameData gameData;
    /// <summary>
    /// Filled by Init with the configuration passed in, then altered in place by the saved unlock,
    /// equip and count data.
    /// </summary>
    public GameData GameData
    {
        get { return gameData; }
    }

    //player data
    DbAccess profileDbAccess;
    public DbAccess ProfileDbAccess
    {
        get { return profileDbAccess; }
    }

    Profile currentProfile;

    public Profile CurrentProfile
    {
        get { return currentProfile; }
    }

    /// <summary>
    /// PlayerPrefs keys; InitGlobalValue treats double coins as on whenever its key exists at all.
    /// </summary>
    public static string KEY_DOUBLE_COIN = "double_coin";

    public static string KEY_ALLOW_RATE_US = "allow_rate_us";

    bool doubleCoin;

    public bool DoubleCoin
    {
        set
        {
            PlayerPrefs.SetInt(KEY_DOUBLE_COIN, 1);
            doubleCoin = value;
        }
        get { return doubleCoin; }
    }

    bool allowRateusPopup;

    public bool AllowRateusPopup
    {
        set
        {
            // Stored as 1 or 0 so the choice survives restarts; InitGlobalValue treats a stored 0
            // as a lasting opt-out.
            if (value==true)
            {
                PlayerPrefs.SetInt(KEY_ALLOW_RATE_US, 1);
            }
            else
            {
                PlayerPrefs.SetInt(KEY_ALLOW_RATE_US, 0);
            }
            allowRateusPopup = value;
        }
        get { return allowRateusPopup; }
    }

    int currentLevelNumber;
    /// <summary>
    /// Set by both map loaders before the asset is requested, so it already holds the new level
    /// while loading.
    /// </summary>
    public int CurrentLevelNumber
    {
        get { return currentLevelNumber; }
    }

    MapData currentMapData;

    public MapData CurrentMapData
    {
        get { return currentMapData; }
    }


    GameStatistic gameStatistic;

    public GameStatistic GameStatistic
    {
        get { return gameStatistic; }
    }


    void OnDestroy()
    {
        // Flushes the in-memory achievement counts before the singleton goes away.
        UpdateAchievement();
        Instance = null;
    }

    void Awake()
    {
        //Singleton
        Instance = this;
        // Keeps this object and its open database connection alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        gameStatistic = new GameStatistic();
        Application.targetFrameRate = 60;
        string databasePath = Application.persistentDataPath + "/profile.db";
        Debug.Log(databasePath);
        // First run only: the database ships as a TextAsset under Resources and is written out
        // byte for byte, because SQLite needs a real file. An existing file is never overwritten,
        // so saved progress survives.
        if (!File.Exists(databasePath))
        {
            TextAsset dbAsset = Resources.Load("Database/profile", typeof (TextAsset)) as TextAsset;
            File.WriteAllBytes(databasePath, dbAsset.bytes);
        }

        profileDbAccess = new DbAccess("Data Source=" + databasePath);
    }

    //load configure file from json
    public void Init(string userid, GameData gd)
    {
        //user profile
        gameData = gd;
        // Order matters: Profile's constructor and InitGameData both read the database opened in
        // Awake, and InitGlobalValue needs ClaimTimerHelper.Instance to exist with its timers
        // initialised.
        currentProfile = new Profile(userid);
        InitGameData(userid);
        InitGlobalValue();

        PluginManager.Instance.InitIab();
        // From here on each completed store purchase is applied through OnPurchaseEnd.
        PluginManager.Instance.purchaseEndDelegate += OnPurchaseEnd;
    }

    
    //make configure file for map...added later
    public void InitMapData(int level)
    {
        currentLevelNumber = level;

        // Dropping the old reference before UnloadUnusedAssets lets Unity release the previous
        // level's asset. The path is built from the number, e.g. level 3 loads Data/level3, and
        // the result is null if that asset is missing or is not a MapData.
        currentMapData = null;

        Resources.UnloadUnusedAssets();

        currentMapData = Resources.Load("Data/level" + level) as MapData;

    }

    /// <summary>
    /// Coroutine form of InitMapData, to be run with StartCoroutine: it waits for the load to
    /// finish, runs the callback and only then clears the session statistics, so the callback still
    /// sees the previous level's numbers.
    /// </summary>
    public IEnumerator InitMapdataAsyn(int level,System.Action callback)
    {
        currentLevelNumber = level;

        currentMapData = null;

        Resources.UnloadUnusedAssets();

        ResourceRequest  request = Resources.LoadAsync("Data/level" + level);

        yield return request;

        currentMapData = request.asset as MapData;

        callback();

        gameStatistic.Clear();
    }


    private void OnPurchaseEnd(bool result, PurchaseObject purchaseObject)
    {
        // A failed purchase or a null object changes nothing.
        if (!result || purchaseObject == null)
        {
            return;
        }

        switch (purchaseObject.purchaseObjectType)
        {
            case ObjectType.Coin:
                {
                    // Goes through the CoinCount setter, which also records the CoinReward
                    // achievement, notifies listeners and saves the balance.
                    Instance.CurrentProfile.CoinCount += purchaseObject.coinCost;
                    break;
                }
            case ObjectType.Gun:
                {
                    // The purchased object's own flag is set here; UnlockObject sets the
                    // gunInfoArray entry and inserts the object_info row.
                    purchaseObject.unlock = true;
                    UnlockObject(ObjectType.Gun, DecorateType.none, purchaseObject.id);

                    break;
                }
            case ObjectType.Decorate:
                {
                    // Decorate purchases must be DecorateObject instances, or the cast throws
                    // InvalidCastException. The sub-type picks which array the id indexes; the
                    // flag is set here and again inside UnlockObject, which also saves the row.
                    DecorateObject pur = (DecorateObject) purchaseObject;
                    switch (pur.type)
                    {
                        case DecorateType.Hair:
                            gameData.DecorateCollection.hairArray[purchaseObject.id].unlock = true;
                            UnlockObject(ObjectType.Decorate, DecorateType.Hair, purchaseObject.id);
                            break;
                        case DecorateType.UpperCloth:
                            gameData.DecorateCollection.upClothArray[purchaseObject.id].unlock = true;
                            UnlockObject(ObjectType.Decorate, DecorateType.UpperCloth, purchaseObject.id);
                            break;
                        case DecorateType.Pants:
                            gameData.DecorateCollection.pantsArray[purchaseObject.id].unlock = true;
                            UnlockObject(ObjectType.Decorate, DecorateType.Pants, purchaseObject.id);
                            break;
                        case DecorateType.Shose:
                            gameData.DecorateCollection.shoseArray[purchaseObject.id].unlock = true;
                            UnlockObject(ObjectType.Decorate, DecorateType.Shose, purchaseObject.id);
                            break;                    
                        case DecorateType.EyeDecorate:
                            gameData.DecorateCollection.eyeDecorateArray[purchaseObject.id].unlock = true;
                            UnlockObject(ObjectType.Decorate, DecorateType.EyeDecorate, purchaseObject.id);
                            break;
                        case DecorateType.MouthDecorate:
                            gameData.DecorateCollection.mouthDecorateArray[purchaseObject.id].unlock = true;
                            UnlockObject(ObjectType.Decorate, DecorateType.MouthDecorate, purchaseObject.id);
                            break;
                    }
                    break;
                }
            case ObjectType.SpecialReward:
                {
                    SpecialReward reward = (SpecialReward) purchaseObject;
                    // Reward id 0 grants coins, turns ads off and switches double coins on. Id 1
                    // grants coins plus an optional decoration and gun, where -1 means none. Other
                    // ids do nothing.
                    if (reward.id == 0)
                    {
                        currentProfile.CoinCount += reward.coinCost;
                        PluginManager.Instance.SetDontShowAds();

                        DoubleCoin = true;
                    }
                    else if (reward.id ==1)
                    {
                        currentProfile.CoinCount += reward.coinCost;

                        if (reward.DecorateObject.id != -1)
                        {
                            UnlockObject(ObjectType.Decorate, reward.DecorateObject.type, reward.DecorateObject.id);
                        }

                        if (reward.gunId != -1)
                        {
                            gameData.gunInfoArray[reward.gunId].unlock = true;
                            UnlockObject(ObjectType.Gun, DecorateType.none,reward.gunId);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds saved state on top of the configuration. The achievement table's aid column indexes
    /// achievementArray directly, and each object_info row, chosen by its type column, sets a gun
    /// unlock, a decoration's unlock and inuse flags, or a power-up count. Rows of other types are
    /// skipped, and an id outside its array throws IndexOutOfRangeException.
    /// </summary>
    private void InitGameData(string userid)
    {
        using (
            SqliteDataReader reader = profileDbAccess.ReadFullTable("achievement",
                                                                    string.Format("where userid={0}",
                                                                                  userid)))
        {
            while (reader.Read())
            {
                int aid = reader.GetInt32(reader.GetOrdinal("aid"));
                gameData.achievementArray[aid].count = reader.GetInt32(reader.GetOrdinal("count"));
            }
        }

        //init object_info
        using (SqliteDataReader reader = profileDbAccess.ReadFullTable("object_info", "where userid=" + userid))
        {
            while (reader.Read())
            {
                ObjectType type = (ObjectType) reader.GetInt32(reader.GetOrdinal("type"));
                if (type == ObjectType.Gun)
                {
                    int id = reader.GetInt32(reader.GetOrdinal("eid"));

                    gameData.gunInfoArray[id].unlock = true;
                }
                else if (type == ObjectType.Decorate)
                {
                    DecorateType dType = (DecorateType) reader.GetInt32(reader.GetOrdinal("etype"));
                    switch (dType)
                    {
                        case DecorateType.Hair:
                            {
                                int id = reader.GetInt32(reader.GetOrdinal("eid"));
                                gameData.DecorateCollection.hairArray[id].unlock = true;
                                int inUseValue = reader.GetInt32(reader.GetOrdinal("inuse"));
                                // Only a stored 1 marks the item as equipped; any other value
                                // clears the flag.
                                bool inUse = inUseValue == 1;
                                gameData.DecorateCollection.hairArray[id].inUse = inUse;
                                break;
                            }
                        case DecorateType.UpperCloth:
                            {
                                int id = reader.GetInt32(reader.GetOrdinal("eid"));
                                gameData.DecorateCollection.upClothArray[id].unlock = true;

                                int inUseValue = reader.GetInt32(reader.GetOrdinal("inuse"));
                                bool inUse = inUseValue == 1;
                                gameData.DecorateCollection.upClothArray[id].inUse = inUse;
                            }
                            break;
                        case DecorateType.Pants:
                            {
                                int id = reader.GetInt32(reader.GetOrdinal("eid"));
                                gameData.DecorateCollection.pantsArray[id].unlock = true;
                                int inUseValue = reader.GetInt32(reader.GetOrdinal("inuse"));
                                bool inUse = inUseValue == 1;
                                gameData.DecorateCollection.pantsArray[id].inUse = inUse;
                            }
                            break;
                        case DecorateType.Shose:
                            {
                                int id = reader.GetInt32(reader.GetOrdinal("eid"));
                                gameData.DecorateCollection.shoseArray[id].unlock = true;
                                int inUseValue = reader.GetInt32(reader.GetOrdinal("inuse"));
                                bool inUse = inUseValue == 1;
                                gameData.DecorateCollection.shoseArray[id].inUse = inUse;
                            }
                            break;

                        case DecorateType.EyeDecorate:
                            {
                                int id = reader.GetInt32(reader.GetOrdinal("eid"));
                                gameData.DecorateCollection.eyeDecorateArray[id].unlock = true;
                                int inUseValue = reader.GetInt32(reader.GetOrdinal("inuse"));
                                bool inUse = inUseValue == 1;
                                gameData.DecorateCollection.eyeDecorateArray[id].inUse = inUse;
                            }
                            break;
                        case DecorateType.MouthDecorate:
                            {
                                int id = reader.GetInt32(reader.GetOrdinal("eid"));

                                gameData.DecorateCollection.mouthDecorateArray[id].unlock = true;
                                int inUseValue = reader.GetInt32(reader.GetOrdinal("inuse"));
                                bool inUse = inUseValue == 1;
                                gameData.DecorateCollection.mouthDecorateArray[id].inUse = inUse;
                            }
                            break;
                    }
                }
                else if (type == ObjectType.PowerUpProps)
                {
                    // For power-ups the eid column holds the PowerUpPropsType index and count
                    // holds the absolute amount owned.
                    int ptype = reader.GetInt32(reader.GetOrdinal("eid"));
                    int count = reader.GetInt32(reader.GetOrdinal("count"));
                    gameData.PowerUpPropsConfig.powerUpPropsArray[ptype].count = count;
                }
            }
        }
    }




    #region save to datebase

    /// <summary>
    /// Collects every achievement count into a list whose positions follow achievementArray
    /// indices, the same indices InitGameData reads back through aid, and hands it to the database
    /// for the current user.
    /// </summary>
    public void UpdateAchievement()
    {
        List<int> achArray = new List<int>();
        
        for (int i = 0; i < gameData.achievementArray.Length;i++)
        {
            achArray.Add(gameData.achievementArray[i].count);
        }
        profileDbAccess.TransactionUpdateInto("achievement", achArray, "userid", currentProfile.userid);
    }


    /// <summary>
    /// Changes memory only; the count reaches the database through UpdateAchievement. A negative
    /// count lowers the total, as happens when a GameStatistic value is set lower than before.
    /// </summary>
    public void AddAchievement(AchievementType type,int count)
    {
        gameData.achievementArray[(int) type].count +=count;

    }

    //unlock an object and save it
    public void UnlockObject(ObjectType type, DecorateType etype, int eid)
    {
        // Sets the in-memory unlock flag, then inserts a new object_info row; inuse and count are
        // not written here. Callers in this class pass DecorateType.none as etype for guns.
        if (type == ObjectType.Gun)
        {
            gameData.gunInfoArray[eid].unlock = true;
        }
        else if (type == ObjectType.Decorate)
        {
            switch (etype)
            {
                case DecorateType.Hair:
                    gameData.DecorateCollection.hairArray[eid].unlock = true;
                    break;
                case DecorateType.UpperCloth:
                    gameData.DecorateCollection.upClothArray[eid].unlock = true;
                    break;
                case DecorateType.Pants:
                    gameData.DecorateCollection.pantsArray[eid].unlock = true;
                    break;
                case DecorateType.Shose:
                    gameData.DecorateCollection.shoseArray[eid].unlock = true;
                    break;
                case DecorateType.EyeDecorate:
                    gameData.DecorateCollection.eyeDecorateArray[eid].unlock = true;
                    break;
                case DecorateType.MouthDecorate:
                    gameData.DecorateCollection.mouthDecorateArray[eid].unlock = true;
                    break;
            }
        }

        //save to database

        using (
            profileDbAccess.InsertIntoSpecific("object_info", new string[] {"eid", "type", "userid", "etype"},
                                               (new string[]
                                                   {eid + string.Empty, ((int) type) + string.Empty, currentProfile.userid, ((int) etype) + string.Empty}))
            )
        {
        }
    }

    public void ChangePropsCount(ObjectType type, PowerUpPropsType propsType, int count)
    {
        // Stores an absolute count, not a change, and leaves gameData's powerUpPropsArray
        // untouched. The update matches on props type, object type and user.
        int changed = Instance.ProfileDbAccess.UpdateInto("object_info", new string[] { "count" }, new int[] { count }, " eid=" + (int)propsType + " and type=" + (int)type + " and userid=" + currentProfile.userid);

        //if no such props,add it
        if (changed == 0)
        {
            // First save for this props type: the update matched 0 rows, so a row is inserted with
            // etype 0; e.g. props type 2 becomes a row with eid 2.
            using (profileDbAccess.InsertIntoSpecific("object_info", new string[] { "eid", "type", "userid", "etype", "count" }, (new string[] { ((int)propsType) + string.Empty, ((int)type) + string.Empty, currentProfile.userid, 0 + string.Empty, count + string.Empty })))
            {
            }
        }
    }

    public void ChangeDecorateUseStatus(DecorateType type, int id, bool inuse)
    {
        int inUse = inuse ? 1 : 0;

        // Writes only the database's inuse column for one decoration; the in-memory inUse flags
        // and other equipped items of the same type are not changed here.
        profileDbAccess.UpdateInto("object_info", new string[] {"inuse"}, new int[] {inUse},
                                   " type=" + (int) ObjectType.Decorate + " and etype=" + (int) type + " and userid=" +
                                   currentProfile.userid + " and eid=" + id);
    }

    #endregion


    private void InitGlobalValue()
    {
        // Presence of the key alone decides; the stored value is not read.
        if (PlayerPrefs.HasKey(KEY_DOUBLE_COIN))
        {
            doubleCoin = true;
        }
        else
        {
            doubleCoin = false;
        }

        // A first run defaults the rate-us permission to allowed.
        if (!PlayerPrefs.HasKey(KEY_ALLOW_RATE_US))
        {
            PlayerPrefs.SetInt(KEY_ALLOW_RATE_US, 1);
        }

        int allowRateUs=PlayerPrefs.GetInt(KEY_ALLOW_RATE_US);

        if (allowRateUs==0)
        {
            allowRateusPopup = false;
        }
        else
        {
            // Even when allowed, the popup is switched on only once the daily-gift counter reaches
            // 4. The counter is -1 before any claim and 0 after the first, and the value read is
            // whatever the timer's Init or Refresh last loaded. Below 4, allowRateusPopup keeps
            // its earlier value.
            ClaimTimer timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            if (timer.ContinuePeriods >= 4)
            {
                allowRateusPopup = true;
            }
        }
    }
}
