/*
 * Walks the customize view's tabs from the home menu and checks the item lists, the owned and
 * equipped markers and the character preview. It also checks three ways to unlock an item: coins,
 * watched ads and in-app purchase. Where saving matters, a test restarts and reads the game data.
 * Cells are found by index under one scroll content, so every cell path depends on the order in
 * which the view builds the list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CustomizeTests : GameTest
{
    const string View = "Canvas/UIRoot/CustomizeView/";
    const string Cells = View + "bg/background/bg_down/scrollrect/content/shop_item";
    const string Shop = "Canvas/UIRoot/ShoppingPopupView/";
    const string Figure = View + "bg/preview/character(Clone)/character/";

    /// <summary>A fresh process: the view's static tab memory starts unset.</summary>
    public CustomizeTests() => QuavaVan.CustomizeView.isShoppingEnter = false;

    /// <summary>
    /// Pairs each click with a 0.1 s wait before the next lookup.
    /// </summary>
    static void Tap(string path)
    {
        Click(path);
        Program.Wait(0.1f);
    }

    static GameData Data => DataCenter.Instance.GameData;
    static bool Shown(string path) => GameObject.Find(path) != null;
    static string Sprite(string path) => GameObject.Find(path).GetComponent<SpriteRenderer>().sprite.name;
    /// <summary>
    /// Names the clip that the gun's override controller puts in place of idle0; the tests expect
    /// gunN_idle0 for weapon N.
    /// </summary>
    static string Gun() => ((AnimatorOverrideController)GameObject.Find(Figure + "trunk/gun_root/gun(Clone)").GetComponent<Animator>().runtimeAnimatorController)["idle0"].name;

    /// <summary>Home with the given coins, then the main menu's customize button, then a tab.</summary>
    static void OpenCustomize(string tab, int coins = 0)
    {
        Play("start_scene");
        Click("Canvas/UIRoot/StartSceneView");
        Program.Wait(1);
        DataCenter.Instance.CurrentProfile.CoinCount = coins;
        Tap("Canvas/UIRoot/HomeSceneMainMenuView/customize");
        Tap(View + tab);
    }

    [Fact]
    public void EveryTabListsItsItemsWithOwnedEquippedAndPriceState()
    {
        OpenCustomize("outfit/clothes");
        // Each entry is a tab, its cell count and how many cells show the owned check; every other
        // cell must show a buy button.
        var tabs = new (string tab, int count, int owned)[] { ("outfit/clothes", 29, 1), ("outfit/trousers", 29, 1), ("outfit/hair", 28, 1),
            ("outfit/shoes", 29, 1), ("outfit/decorate", 7, 2), ("weapon", 8, 2), ("guns/smg", 19, 0), ("guns/shotgun", 19, 0),
            ("guns/rifle", 19, 0), ("guns/sniper", 18, 0), ("guns/handgun", 8, 2) };
        foreach (var (tab, count, owned) in tabs)
        {
            Tap(View + tab);
            // Reaches the list through its first cell, because the content node is the parent of
            // all cells.
            Transform content = GameObject.Find(Cells + "0").transform.parent;
            Assert.Equal(count, content.childCount);
            Assert.Equal(owned, content.Cast<Transform>().Count(c => c.Find("check").gameObject.activeSelf));
            Assert.Equal(count - owned, content.Cast<Transform>().Count(c => c.Find("buy").gameObject.activeSelf));
        }
        Assert.Equal("btn_equipped", GameObject.Find(Cells + "0/choose").GetComponent<Image>().sprite.name);
        Assert.Equal("btn_choose", GameObject.Find(Cells + "1/choose").GetComponent<Image>().sprite.name);
        Assert.Equal("hair_0", Sprite(Figure + "trunk/head"));
        Assert.Equal("gun0_idle0", Gun());

        // A second entry starts again on the clothes tab and its list.
        Tap(View + "player");
        Tap(View + "outfit/trousers");
        Tap(View + "back");
        Tap("Canvas/UIRoot/HomeSceneMainMenuView/customize");
        Assert.Equal("tab_chosen", GameObject.Find(View + "outfit/clothes").GetComponent<Image>().sprite.name);
        Assert.Equal("cloth_0_ui", GameObject.Find(Cells + "0/icon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ChoosingOwnedHairAndGunChangesThePreviewAndIsSaved()
    {
        OpenCustomize("outfit/hair");
        // Unlocked through the data center directly, and then the hair tab is tapped again so its
        // list reflects the new unlock.
        DataCenter.Instance.UnlockObject(ObjectType.Decorate, DecorateType.Hair, 2);
        Tap(View + "outfit/hair");
        Tap(Cells + "2/choose");
        Assert.Equal("hair_2", Sprite(Figure + "trunk/head"));
        Tap(View + "weapon");
        Tap(Cells + "1/choose");
        Assert.Equal("gun1_idle0", Gun());

        Restart();
        Play("start_scene");
        // Choosing hair 2 also cleared the in-use flag of hair 0, which the first test shows on
        // the preview by default.
        Assert.True(Data.DecorateCollection.hairArray[2].inUse);
        Assert.False(Data.DecorateCollection.hairArray[0].inUse);
        Assert.Equal(1, DataCenter.Instance.CurrentProfile.Weapenid);
    }

    [Fact]
    public void CoinsBuyAPricedOutfitAndShortOfCoinsOpensTheCoinShop()
    {
        // 250 coins are enough for hair 3's price of 200, but after that purchase they are not
        // enough for hair 6.
        OpenCustomize("outfit/hair", 250);
        Tap(Cells + "3/buy");
        Assert.Equal("200", GameObject.Find(Shop + "coin/Text").GetComponent<Text>().text);
        Tap(Shop + "close");
        Tap(Cells + "5/buy");
        // Hair 5's popup offers neither the coin option nor the in-app option.
        Assert.False(Shown(Shop + "coin"));
        Assert.False(Shown(Shop + "iab"));
        Tap(Shop + "close");
        Tap(Cells + "3/buy");
        Tap(Shop + "coin");
        // 250 minus 200 for hair 3, which is then worn and checked as owned.
        Assert.Equal(50, DataCenter.Instance.CurrentProfile.CoinCount);
        Assert.Equal("hair_3", Sprite(Figure + "trunk/head"));
        Assert.True(Shown(Cells + "3/check"));
        Tap(Cells + "6/buy");
        Tap(Shop + "coin");
        // With only 50 coins left, hair 6's coin option opens the coin shop and takes nothing.
        Assert.True(Shown("Canvas/UIRoot/BuyCoinView"));
        Assert.Equal(50, DataCenter.Instance.CurrentProfile.CoinCount);

        Restart();
        Play("start_scene");
        Assert.Equal(50, DataCenter.Instance.CurrentProfile.CoinCount);
        Assert.True(Data.DecorateCollection.hairArray[3].unlock);
        Assert.False(Data.DecorateCollection.hairArray[6].unlock);
    }

    [Fact]
    public void WatchingAdsFillsTheProgressAndUnlocksAtTheThreshold()
    {
        OpenCustomize("outfit/hair");
        // Each pass checks the popup before a watch: progress shows as i/3 in the text and as i/3
        // fill. The third watch unlocks the item and closes the popup.
        for (int i = 0; i < 3; i++)
        {
            Tap(Cells + "2/buy");
            Assert.Equal(i + "/3", GameObject.Find(Shop + "ads/Text").GetComponent<Text>().text);
            // Compared to three decimal places, because 1/3 and 2/3 are not exact in float.
            Assert.Equal(i / 3f, GameObject.Find(Shop + "ads/bar").GetComponent<Image>().fillAmount, 3);
            Tap(Shop + "ads");
        }
        Assert.False(Shown(Shop));
        Assert.True(Shown(Cells + "2/choose"));

        Restart();
        Play("start_scene");
        // The watch count survives the restart along with the unlock.
        Assert.Equal(3, DataCenter.Instance.CurrentProfile.AdsWatched);
        Assert.True(Data.DecorateCollection.hairArray[2].unlock);
    }

    [Fact]
    public void UnpaidInAppBuyGrantsNothing()
    {
        OpenCustomize("weapon");
        Tap(View + "guns/smg");
        Tap(Cells + "4/buy");
        Assert.Equal("Price:$0.99", GameObject.Find(Shop + "iab/Text").GetComponent<Text>().text);
        Tap(Shop + "iab");
        Assert.False(Shown(Shop));
        // Cell 4 on the smg tab is gun 11 in the shared gun array.
        Assert.False(Data.gunInfoArray[11].unlock);
        Assert.True(Shown(Cells + "4/buy"));
    }
}
