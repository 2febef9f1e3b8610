/*
 * Exercises the data layer without scenes. It covers claim timers built on an inactive object, the
 * data center started with a fresh copy of the game data asset, and the purchase plugin. Most
 * tests act, restart, rebuild the same objects and check what was saved.
 */
using System.Collections.Generic;
using QuavaVan;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    static ClaimTimerHelper BuildTimers()
    {
        // The object stays inactive while the timer array is set, so the component's activation
        // code sees the array; one player-loop step follows activation.
        GameObject g = new GameObject("ClaimTimerHelper");
        g.SetActive(false);
        ClaimTimerHelper helper = g.AddComponent<ClaimTimerHelper>();
        helper.claimTimerArray = new[]
        {
            new ClaimTimer { timerType = ClaimTimerType.DailyGift, slotName = "daily_gift", period = 86400, startAvailable = true },
            new ClaimTimer { timerType = ClaimTimerType.FreeChest, slotName = "free_chest", period = 14400 },
        };
        g.SetActive(true);
        PlayerLoop.Step();
        return helper;
    }

    [Fact]
    public void ClaimedDailyGiftIsRememberedAfterRestart()
    {
        ClaimTimer daily = BuildTimers().GetClaimTimer(ClaimTimerType.DailyGift);
        daily.Refresh();
        Assert.True(daily.IsReady);
        Assert.Equal(-1, daily.ContinuePeriods);
        daily.Claim();

        Restart();
        daily = BuildTimers().GetClaimTimer(ClaimTimerType.DailyGift);
        daily.Refresh();
        Assert.False(daily.IsReady);
        Assert.Equal(0, daily.ContinuePeriods);
        ClaimTimer chest = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.FreeChest);
        chest.Refresh();
        Assert.False(chest.IsReady);
        // The chest has a period of 14400 and no startAvailable, so after the rebuild it still
        // waits nearly a full period.
        Assert.True(chest.GetTimeToClaim() > 14000);
    }

    static void StartData()
    {
        BuildTimers();
        GameObject g = new GameObject("DataCenter");
        g.AddComponent<DataCenter>();
        g.AddComponent<PluginManager>();
        // Instantiate gives a copy of the loaded asset, so changes made here stay off the asset
        // that other loads return.
        DataCenter.Instance.Init("0", Object.Instantiate(Resources.Load<GameData>("Data/GameData")));
    }

    [Fact]
    public void CoinsAndUnlocksSurviveRestart()
    {
        StartData();
        Assert.Equal(0, DataCenter.Instance.CurrentProfile.CoinCount);
        Assert.False(DataCenter.Instance.GameData.gunInfoArray[7].unlock);
        DataCenter.Instance.CurrentProfile.CoinCount += 250;
        // Unlocks gun 7 only; gun 9 is read after the restart to show that the unlock stayed on
        // that one entry.
        DataCenter.Instance.UnlockObject(ObjectType.Gun, DecorateType.none, 7);

        Restart();
        StartData();
        Assert.Equal(250, DataCenter.Instance.CurrentProfile.CoinCount);
        Assert.True(DataCenter.Instance.GameData.gunInfoArray[7].unlock);
        Assert.False(DataCenter.Instance.GameData.gunInfoArray[9].unlock);
    }

    [Fact]
    public void CoinPackPurchaseAnswersUnpaid()
    {
        StartData();
        var answers = new List<bool>();
        PurchaseObject pack = DataCenter.Instance.GameData.iabCoinPackArray[0];
        // Records each answer and checks that it carries the same pack object that was bought.
        PluginManager.Instance.purchaseEndDelegate += (paid, po) => { answers.Add(paid); Assert.Same(pack, po); };
        PluginManager.Instance.BuyProduct(pack);
        Assert.Equal(new[] { false }, answers);
        Assert.Equal(0, DataCenter.Instance.CurrentProfile.CoinCount);

        // With the billing answer switched to paid, the same purchase credits the pack's coinCost
        // to the profile.
        Services.Billing.TestAnswerPaid = true;
        PluginManager.Instance.BuyProduct(pack);
        Assert.Equal(pack.coinCost, DataCenter.Instance.CurrentProfile.CoinCount);
    }
}
