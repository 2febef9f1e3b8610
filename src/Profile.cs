/*
 * In-memory copy of one player's profile row, loaded from DataCenter's database in the
 * constructor. Setters for the current level, weapon, coins and ads watched write their column
 * back at once. The coin and ads setters also feed achievements and fire change callbacks. The
 * player id is saved only through SaveAllToDatabase, and the fight level is never saved.
 */
using System;
using UnityEngine;

public class Profile
{
    public string userid;

    int currentlevelid=1;

    /// <summary>
    /// Not read from or written to the database, so it starts at 1 each session.
    /// </summary>
    int currentFightLevel = 1;
   
    //角色
    int playerid;

    //偏好武器
    int weapenid;

    int coinCount;

	/// <summary>
	/// Public field: writing it directly skips the achievement, callback and save that AdsWatched
	/// performs.
	/// </summary>
	public int adsWatched;

    /// <summary>
    /// Receives the change in coins, negative when spending.
    /// </summary>
    public System.Action<int> coinRefreshEvent;

    public Action adsCountRefreshDelegate;

    public Profile(string uid)
    {
        // Needs the database opened in DataCenter.Awake. userid is set only inside the loop, so
        // with no matching row it stays null and every value keeps its default; with several rows
        // the last one wins.
        using (Mono.Data.Sqlite.SqliteDataReader reader = DataCenter.Instance.ProfileDbAccess.ReadFullTable("profile", "where userid="+uid))
        {
            while (reader.Read())
            {
                userid = uid;

                playerid = reader.GetInt32(reader.GetOrdinal("playerid"));
                weapenid = reader.GetInt32(reader.GetOrdinal("weapenid"));
                coinCount = reader.GetInt32(reader.GetOrdinal("coin_count"));
                adsWatched = reader.GetInt32(reader.GetOrdinal("ads_watched"));
                currentlevelid = reader.GetInt32(reader.GetOrdinal("current_level"));
            }
        }
    }

    public int currentLevelId
    {
        get { return currentlevelid; }
        set
        {
            currentlevelid = value;
            SaveLevelID();
        }
    }
    public int CurrentFightLevel
    {
        get { return currentFightLevel; }
        set
        {
            currentFightLevel = value;
        }
    }

    public int  Playerid
    {
        get { return playerid; }
        set
        {
            playerid = value;
        }
    }

    public int Weapenid
    {
        get { return weapenid; }
        set
        {
            weapenid = value;
             SaveWeapenId();
            
        }
    }
    public int CoinCount
    {
        get { return coinCount; }
        set
        {
            // Only gains count toward CoinReward: e.g. 100 to 150 adds 50 to the achievement and
            // sends 50 to listeners, while 150 to 120 sends -30 and adds nothing.
            int change = value - coinCount;
            if (change > 0)
            {
                DataCenter.Instance.AddAchievement(AchievementType.CoinReward, value - coinCount);
            }
            coinCount = value;

            if (coinRefreshEvent != null)
            {
                coinRefreshEvent(change);
            }

            SaveCoin();
        }
    }

	public int AdsWatched
	{
		get{return adsWatched;}
		set
		{
		    
		    // Unlike coins, every difference is forwarded, a decrease included.
		    DataCenter.Instance.AddAchievement(AchievementType.WatchAds,value - adsWatched);

            adsWatched = value;

            if (adsCountRefreshDelegate != null)
            {
                adsCountRefreshDelegate();
            }

            SaveAdsCount();
		}
	}

    void SaveWeapenId()
    {
        // Each save updates only the row whose userid matches; the returned object is disposed
        // straight away.
        using (DataCenter.Instance.ProfileDbAccess.UpdateInto("profile", new string[] { "weapenid" }, new int[] {weapenid}, "userid", userid))
        {

        }
    }

    public void SaveAllToDatabase()
    {
        // current_level is left out; the currentLevelId setter saves it on every change.
        using (DataCenter.Instance.ProfileDbAccess.UpdateInto("profile", new string[] { "playerid", "weapenid", "coin_count", "ads_watched" }, new int[] { playerid,weapenid, coinCount ,adsWatched}, "userid", userid))
        {

        }
    }

    void SaveCoin()
    {
        using (DataCenter.Instance.ProfileDbAccess.UpdateInto("profile", new string[] { "coin_count" }, new int[] { coinCount }, "userid", userid))
        {

        }
    }
    void SaveAdsCount()
    {
        using (DataCenter.Instance.ProfileDbAccess.UpdateInto("profile", new string[] { "ads_watched" }, new int[] { adsWatched }, "userid", userid))
        {
            
        }
    }
    void SaveLevelID()
    {
        using (DataCenter.Instance.ProfileDbAccess.UpdateInto("profile", new string[] { "current_level" }, new int[] { currentlevelid }, "userid", userid))
        {

        }
    }
}
