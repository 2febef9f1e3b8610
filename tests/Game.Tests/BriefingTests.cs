/*
 * Opens the pre-fight briefing from the home menu with a set coin balance and checks its level
 * figures. It also checks buying a power-up with coins or through an in-app purchase, and loading
 * the fight. Values read after a restart show what the profile keeps.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BriefingTests : GameTest
{
    const string Tips = "Canvas/UIRoot/GamePassTipsView/";

    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    /// <summary>
    /// Reads the saved stock of one power-up, indexing the config array by the enum's numeric
    /// value.
    /// </summary>
    static int Count(PowerUpPropsType t) => DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)t].count;

    /// <summary>Home with the given coins, then the main menu's Start: the current door's briefing.</summary>
    static void OpenBriefing(int coins)
    {
        Play("start_scene");
        Click("Canvas/UIRoot/StartSceneView");
        Program.Wait(1);
        // Set once the home scene is up and before Play, so purchases in the briefing start from
        // this balance.
        DataCenter.Instance.CurrentProfile.CoinCount = coins;
        Click("Canvas/UIRoot/HomeSceneMainMenuView/play");
        Program.Wait(0.1f);
    }

    [Fact]
    public void CoinsBuyAPowerUpAndStartLoadsTheFight()
    {
        OpenBriefing(120);
        Assert.Equal("1", Text(Tips + "normal/num"));
        Assert.Equal("3", Text(Tips + "life/num"));
        Assert.Null(GameObject.Find(Tips + "time"));
        Assert.Equal(1, DataCenter.Instance.CurrentProfile.CurrentFightLevel);
        Assert.Equal("0", Text(Tips + "props/speedup/num"));
        Click(Tips + "props/speedup/add");
        Program.Wait(0.1f);
        Click("Canvas/UIRoot/BuyPropView/coin");
        Assert.Equal("1", Text(Tips + "props/speedup/num"));
        // The speed-up cost 50: the balance was 120 before and is 70 after.
        Assert.Equal(70, DataCenter.Instance.CurrentProfile.CoinCount);
        Click(Tips + "start");
        Program.Wait(0.1f);
        Assert.Equal("fight_scene", SceneManager.GetActiveScene().name);
        Assert.Equal("level0", DataCenter.Instance.CurrentMapData.name);

        Restart();
        Play("start_scene");
        Assert.Equal(70, DataCenter.Instance.CurrentProfile.CoinCount);
        Assert.Equal(1, Count(PowerUpPropsType.SpeedUp));

        // Moves the profile to level 3 before the restart, so the next briefing shows level 3's
        // figures, which are checked against level 1's.
        DataCenter.Instance.CurrentProfile.currentLevelId = 3;
        Restart();
        OpenBriefing(70);
        Assert.Equal("2", Text(Tips + "normal/num"));
        Assert.NotNull(GameObject.Find(Tips + "boom"));
    }

    [Fact]
    public void ShortOfCoinsOpensTheCoinShopAndUnpaidInAppGivesNothing()
    {
        OpenBriefing(70);
        Click(Tips + "props/jetpack/add");
        Program.Wait(0.1f);
        Click("Canvas/UIRoot/BuyPropView/iab");
        // The unpaid in-app purchase closes the buy view, and the last asserts show it granted no
        // jetpack.
        Assert.Null(GameObject.Find("Canvas/UIRoot/BuyPropView"));
        Click(Tips + "props/jetpack/add");
        Program.Wait(0.1f);
        Click("Canvas/UIRoot/BuyPropView/coin");
        Assert.NotNull(GameObject.Find("Canvas/UIRoot/BuyCoinView"));
        Assert.Equal(70, DataCenter.Instance.CurrentProfile.CoinCount);
        Assert.Equal(0, Count(PowerUpPropsType.JetPack));
    }
}
