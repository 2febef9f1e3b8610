/*
 * Drives the home scene's reward features (daily gift, the big gift box, free chest, achievement
 * list and the chest that follows a watched victory ad) purely through UI clicks and game time
 * advanced by Program.Wait. Each test seeds PlayerPrefs before the home scene loads, since those
 * keys decide which reward is due, then checks on-screen text and DataCenter values. Most tests
 * finish with Restart and a replay of start_scene. Restart ends every object but keeps the data
 * folder, so the second check proves the reward was written to disk and not only held in memory.
 */
using System;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeRewardTests : GameTest
{
    const string Home = "Canvas/UIRoot/HomeSceneMainMenuView/";
    // A seed whose first twelve draws all pick the free-chest countdown for the corner slot.
    const int CountdownSeed = 24733;

    static int Coins => DataCenter.Instance.CurrentProfile.CoinCount;
    static int Count(AchievementType t) => DataCenter.Instance.GameData.achievementArray[(int)t].count;
    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    /// <summary>
    /// Whole seconds since 1970, taken from the local clock rather than UTC; the tests write it
    /// into PlayerPrefs timestamp keys before the home scene reads them.
    /// </summary>
    static int Now => (int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
    /// <summary>
    /// Parses the free chest's hh:mm:ss label into seconds; for example "03:59:58" gives 3*3600 +
    /// 59*60 + 58 = 14398.
    /// </summary>
    static int ChestSeconds() => (int)TimeSpan.Parse(Text(Home + "corner/freechest/time")).TotalSeconds;

    /// <summary>
    /// The one-second wait lets home_scene finish loading, so the first click a test makes on the
    /// home menu finds its objects.
    /// </summary>
    static void EnterHome()
    {
        Play("start_scene");
        Click("Canvas/UIRoot/StartSceneView");
        Program.Wait(1);
    }

    [Fact]
    public void DailyGiftClaimsDayOneOnce()
    {
        EnterHome();
        Click(Home + "corner/dailygift");
        // Day one reads "Claim" before anything is taken; closing and reopening checks the view
        // can be opened again without claiming.
        Assert.Equal("Claim", Text("Canvas/UIRoot/LeftCornerView/day1/claimtxt"));
        Click("Canvas/UIRoot/LeftCornerView/close");
        Click(Home + "corner/dailygift");
        Click("Canvas/UIRoot/LeftCornerView/claim");
        Program.Wait(2);
        // The two-second wait lets the coin label catch up with the grant, and the gift button is
        // gone from the corner once today's gift is claimed.
        Assert.Equal("50", Text(Home + "coin/Text"));
        Assert.Null(GameObject.Find(Home + "corner/dailygift"));

        // Only start_scene is replayed, so the 50 coins can only come from the saved profile.
        Restart();
        Play("start_scene");
        Assert.Equal(50, Coins);
    }

    [Fact]
    public void DaySixBigBoxGrantsCoinsOutfitAndGunOnce()
    {
        // With four periods already recorded, this claim opens the big box view, and afterwards
        // the counter reads 5.
        PlayerPrefs.SetInt("daily_gift_continue_periods", 4);
        // The rate popup is turned off here; HubPopupTests shows it opens on entering home at this
        // period count.
        PlayerPrefs.SetInt(DataCenter.KEY_ALLOW_RATE_US, 0);
        EnterHome();
        Click(Home + "corner/dailygift");
        Click("Canvas/UIRoot/LeftCornerView/claim");
        const string box = "Canvas/UIRoot/DailyRewardBigboxView/";
        Assert.Equal("300", Text(box + "coin/name"));
        Assert.Equal("SMG 2", Text(box + "gun/name"));
        // Claim is clicked twice, yet the coins end at 300 and not 600, so the box grants only
        // once.
        Click(box + "claim");
        Click(box + "claim");
        Program.Wait(3);
        Assert.Equal("300", Text(Home + "coin/Text"));

        Restart();
        Play("start_scene");
        Assert.Equal(300, Coins);
        // The outfit and gun shown in the box must still be unlocked after a restart, and the
        // period counter must have moved on by one.
        Assert.True(DataCenter.Instance.GameData.DecorateCollection.hairArray[1].unlock);
        Assert.True(DataCenter.Instance.GameData.gunInfoArray[8].unlock);
        Assert.Equal(5, PlayerPrefs.GetInt("daily_gift_continue_periods"));
    }

    [Fact]
    public void ReadyFreeChestSpinsGrantsAndRestartsCountdown()
    {
        // With the daily gift stamped as just handled, the free chest slot shows a zero countdown,
        // meaning the chest is ready to open.
        PlayerPrefs.SetInt("daily_gift_time_stamp", Now);
        EnterHome();
        Assert.Equal("00:00:00", Text(Home + "corner/freechest/time"));
        // Baselines for the three kinds of reward; outfits and guns are measured through their
        // achievement counters.
        int coins = Coins, outfits = Count(AchievementType.FashionInsider), guns = Count(AchievementType.WeaponMaster);
        Click(Home + "corner/freechest");
        // Nine seconds cover the chest's spin before the claim button is pressed.
        Program.Wait(9);
        Click("Canvas/UIRoot/FreeChestView/claim");
        // The reseed comes right after the claim, so the random picks made when the countdown
        // restarts come from CountdownSeed.
        UnityEngine.Random.InitState(CountdownSeed);
        Program.Wait(1);
        // Any rise in coins counts as one reward, and gained outfits and guns are added to it;
        // exactly one reward must come from the spin.
        int granted = (Coins > coins ? 1 : 0) + Count(AchievementType.FashionInsider) - outfits + Count(AchievementType.WeaponMaster) - guns;
        Assert.Equal(1, granted);
        int left = ChestSeconds();
        // A fresh countdown sits just under 14400 seconds, four hours; the range allows up to
        // three seconds to have passed since the claim.
        Assert.InRange(left, 14397, 14399);
        Program.Wait(5);
        // After five seconds of game time the label must show exactly five seconds less.
        Assert.Equal(left - 5, ChestSeconds());
        coins = Coins;

        Restart();
        Play("start_scene");
        // Coins are read after the spin and must match the value loaded back from disk.
        Assert.Equal(coins, Coins);
    }

    [Fact]
    public void AchievementsListEveryAchievementWithCountAndBadge()
    {
        EnterHome();
        // Sixty kills are added directly, without playing a level.
        DataCenter.Instance.AddAchievement(AchievementType.Killer, 60);
        Click(Home + "achievement");
        Transform list = GameObject.Find("Canvas/UIRoot/AchievementPopupView/list").transform;
        Assert.Equal(13, list.childCount);
        Transform killer = list.GetChild(0), bomber = list.GetChild(1);
        Assert.Equal("Killer", killer.Find("title").GetComponent<Text>().text);
        Assert.Equal("60", killer.Find("Image/Text").GetComponent<Text>().text);
        // The icon text "2" is the badge level reached at 60 kills, and only achievements with
        // progress show no lock.
        Assert.Equal("2", killer.Find("icon/Text").GetComponent<Text>().text);
        Assert.False(killer.Find("Image/lock").gameObject.activeSelf);
        Assert.True(bomber.Find("Image/lock").gameObject.activeSelf);
        // GameTimes reads 1 because entering home counted one game.
        Assert.Equal("1", list.GetChild((int)AchievementType.GameTimes).Find("Image/Text").GetComponent<Text>().text);
        Click("Canvas/UIRoot/AchievementPopupView/back");
        Assert.NotNull(GameObject.Find(Home + "achievement"));
    }

    [Fact]
    public void VictoryAdChestOpensAboveRatePopupAndCountdownKeepsPace()
    {
        PlayerPrefs.SetInt("daily_gift_continue_periods", 4);
        PlayerPrefs.SetInt("daily_gift_time_stamp", Now);
        PlayerPrefs.SetInt("free_chest_time_stamp", Now);
        // The static flag is set before start_scene, so the chest opens on its own when home
        // loads; it is cleared once the chest is up so that later openings skip it.
        VictoryView.watchAdsFreeChest = true;
        Play("start_scene");
        Click("Canvas/UIRoot/StartSceneView");
        UnityEngine.Random.InitState(CountdownSeed);
        Program.Wait(1);
        VictoryView.watchAdsFreeChest = false;
        Assert.NotNull(GameObject.Find("Canvas/UIRoot/FreeChestView"));
        Program.Wait(9);
        Click("Canvas/UIRoot/FreeChestView/claim");
        Program.Wait(1);
        // With four periods recorded, the rate popup shows above the chest after the claim and has
        // to be cancelled before the countdown is read.
        Click("Canvas/UIRoot/RatePopupView/background/cancel");
        // The reseed before the countdown restarts keeps the corner slot showing the free-chest
        // timer, as in ReadyFreeChestSpinsGrantsAndRestartsCountdown.
        UnityEngine.Random.InitState(CountdownSeed);
        Program.Wait(1);
        int left = ChestSeconds();
        Program.Wait(5);
        Assert.Equal(left - 5, ChestSeconds());
    }
}
