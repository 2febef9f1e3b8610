/*
 * Exercises the home menu's popups: the special offer, the coin shop, settings, the rate popup and
 * the quit dialog. Purchases go through a billing stub that writes a log line and grants nothing
 * unless Services.Billing.TestAnswerPaid is set; GameTest.Dispose clears that flag again. Debug
 * output is gathered into one static list that the tests search for billing and app lines. The
 * list is shared by every test in the class, which works because the assembly turns off parallel
 * test runs and the constructor empties it before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuameVik;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HubPopupTests : GameTest
{
    const string Ui = "Canvas/UIRoot/";
    static readonly List<string> log = new List<string>();
    /// <summary>
    /// The static constructor subscribes only once, while xUnit builds a new instance for each
    /// test, so clearing happens per test and there is no second subscription.
    /// </summary>
    static HubPopupTests() { Debug.Logged += log.Add; }
    public HubPopupTests() { log.Clear(); }

    static string Text(string path) => GameObject.Find(Ui + path).GetComponent<Text>().text;
    static bool Shown(string view) => GameObject.Find(Ui + view) != null;
    static int Coins => DataCenter.Instance.CurrentProfile.CoinCount;
    /// <summary>
    /// Folds an h:m:s string left to right; for "71:59:58" it computes ((0*60+71)*60+59)*60+58 =
    /// 259198 seconds.
    /// </summary>
    static int Seconds(string clock) => clock.Split(':').Aggregate(0, (s, p) => s * 60 + int.Parse(p));

    static void Home()
    {
        Play("start_scene");
        Click(Ui + "StartSceneView");
        Program.Wait(1);
    }

    static void Escape()
    {
        // The short wait gives the game frames to handle the key press before the test looks at
        // the views.
        Input.PressKey(KeyCode.Escape);
        Program.Wait(0.1f);
    }

    [Fact]
    public void SpecialOfferCountsDownAndUnpaidGrantsNothing()
    {
        Home();
        // The offer is opened by calling the menu's callback directly rather than through a
        // button.
        UnityEngine.Object.FindObjectOfType<HomeSceneMainMenuView>().SpecialRewardCallBack();
        Program.Wait(0.1f);
        string before = Text("SpecialRewardView/time");
        Program.Wait(2);
        // A label starting with "71:" means just under 72 hours remain, and two seconds of game
        // time take exactly two seconds off it.
        Assert.StartsWith("71:", before);
        Assert.Equal(Seconds(before) - 2, Seconds(Text("SpecialRewardView/time")));
        Assert.Equal("Price:$2.99", Text("SpecialRewardView/buy/price"));
        Click(Ui + "SpecialRewardView/buy");
        // The unpaid purchase shows up only as a billing log line, and neither coins nor the ads
        // setting change.
        Assert.Contains("[billing] purchase special_pack_1: unpaid", log);
        Assert.Equal(0, Coins);
        Assert.False(PluginManager.Instance.AdsDisable);

        // With ads removed the pack holds the first locked reward outfit (hair), opening after opening, and a paid buy unlocks it.
        PluginManager.Instance.SetDontShowAds();
        // Each of seven close-and-reopen cycles must show the same outfit and must hide the
        // remove-ads and double-coin items.
        for (int i = 0; i < 7; i++)
        {
            Click(Ui + "SpecialRewardView/close");
            UnityEngine.Object.FindObjectOfType<HomeSceneMainMenuView>().SpecialRewardCallBack();
            Assert.Equal("Hair 2", Text("SpecialRewardView/outfit/name/Text"));
            Assert.False(Shown("SpecialRewardView/removeads") || Shown("SpecialRewardView/doublecoin"));
        }
        // Once the stub answers paid, the same buy unlocks the hair outfit and adds 2000 coins,
        // both read back after a restart.
        Services.Billing.TestAnswerPaid = true;
        Click(Ui + "SpecialRewardView/buy");
        Restart();
        Home();
        Assert.True(DataCenter.Instance.GameData.DecorateCollection.hairArray[1].unlock);
        Assert.Equal(2000, Coins);
    }

    [Fact]
    public void CoinShopListsEveryPackAndUnpaidGrantsNothing()
    {
        Home();
        Click(Ui + "HomeSceneMainMenuView/shop");
        Program.Wait(0.1f);
        // Each row becomes "amount price", in child order, so the assert also checks the order of
        // the packs.
        IEnumerable<string> rows = GameObject.Find(Ui + "BuyCoinView/list").transform.Cast<Transform>()
            .Select(r => r.Find("Text").GetComponent<Text>().text + " " + r.Find("buybutton/price").GetComponent<Text>().text);
        Assert.Equal(new[] { "500 Price:$0.99", "1200 Price:$1.99", "3500 Price:$4.99", "8000 Price:$9.99", "18000 Price:$19.99" }, rows);
        // Find returns the first clone, the cheapest pack, whose purchase logs coin_pack_1.
        Click(Ui + "BuyCoinView/list/BuyCoinItem(Clone)/buybutton");
        Assert.Contains("[billing] purchase coin_pack_1: unpaid", log);
        Assert.Equal(0, Coins);
    }

    [Fact]
    public void SettingsSwitchesAreSavedAndASecondOpeningFlipsOnce()
    {
        Home();
        Click(Ui + "HomeSceneMainMenuView/setup");
        // All three switches are clicked once; after the restart their labels and the managers'
        // flags must all read off.
        Click(Ui + "SetUpView/music");
        Click(Ui + "SetUpView/sound");
        Click(Ui + "SetUpView/notification");

        Restart();
        Home();
        Click(Ui + "HomeSceneMainMenuView/setup");
        Assert.Equal(new[] { "Off", "Off", "Off" }, new[] { "music", "sound", "notification" }.Select(s => Text("SetUpView/" + s + "/state")));
        Assert.False(AudioManager.Instance.MusicStatus || AudioManager.Instance.SoundStatus || Utility.Instance.NotificationSwitch);
        Click(Ui + "SetUpView/back");
        Click(Ui + "HomeSceneMainMenuView/setup");
        // On a second opening one click moves music back to "On", so the switch changes once per
        // click and not twice.
        Click(Ui + "SetUpView/music");
        Assert.Equal("On", Text("SetUpView/music/state"));
        // The log is cleared so that only the rate-us and email lines are compared, in the order
        // they were clicked.
        log.Clear();
        Click(Ui + "SetUpView/rateus");
        Click(Ui + "SetUpView/email");
        Assert.Equal(new[] { "[app] open url https://example.com/rate", "[app] open url mailto:feedback@example.com" }, log.Where(l => l.StartsWith("[app]")));
    }

    [Fact]
    public void RatePopupTickKeepsItAwayAfterARestart()
    {
        // Four recorded periods make the rate popup open on entering home.
        PlayerPrefs.SetInt("daily_gift_continue_periods", 4);
        Home();
        Assert.True(Shown("RatePopupView"));
        // Ticking the box shows its tick mark; cancel then returns to the menu, and after a
        // restart the popup stays closed.
        Click(Ui + "RatePopupView/background/tickchoose");
        Assert.True(Shown("RatePopupView/background/tickchoose/tick"));
        Click(Ui + "RatePopupView/background/cancel");
        Assert.True(Shown("HomeSceneMainMenuView"));

        Restart();
        Home();
        Assert.False(Shown("RatePopupView"));
    }

    [Fact]
    public void EscapeOpensTheQuitDialogAndCancelClosesOnlyIt()
    {
        Home();
        // Two rounds show the dialog can be opened and cancelled repeatedly; while it is open the
        // menu is hidden.
        for (int i = 0; i < 2; i++)
        {
            Escape();
            Assert.True(Shown("QuitGameView") && !Shown("HomeSceneMainMenuView"));
            Click(Ui + "QuitGameView/cancel");
            Assert.True(!Shown("QuitGameView") && Shown("HomeSceneMainMenuView"));
        }
        // The menu is still on the stack: the next dialog pauses it again.
        Escape();
        Assert.False(Shown("HomeSceneMainMenuView"));
        // The handler is attached only around the quit click and removed before the assert, so it
        // does not outlive this test.
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Click(Ui + "QuitGameView/quit");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }
}
