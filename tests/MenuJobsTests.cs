// Jobs 5-9 through the example's scene: garage (and the older shop), world map (and the older map), daily reward,
// coins for an ad, settings; then the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TapticPlugin;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using WeSdk.Api;
using Xunit;

public class MenuJobsTests
{
    /// <summary>
    /// Read through GameHost on every use, so after a restart it gives the new start's data rather
    /// than the old one.
    /// </summary>
    static GameData Data => GameHost.Data;

    // A prepared save: the game's own save of a first start, edited as if played (or time had passed), then a fresh start on it.
    static void StartWithSave(Action<GameData> edit, string remoteSettings = null)
    {
        // The first start only yields the game's own save, which the edit then changes and writes
        // out.
        GameHost.Start();
        edit(Data);
        Data.Save();
        // The whole prefs file is kept as text so the second start's callback can write it into
        // that start's directory.
        var prefs = File.ReadAllText(Path.Combine(GameHost.DataPath, "prefs.json"));
        GameHost.Start(dir =>
        {
            File.WriteAllText(Path.Combine(dir, "prefs.json"), prefs);
            // Remote settings are optional; null writes none for the second start.
            if (remoteSettings != null)
                ServiceTests.RemoteSettings(dir, remoteSettings);
        });
    }

    // The save as written to disk.
    static JObject Saved()
    {
        // prefs.json holds a "strings" map, and the save sits there as one JSON string under
        // GameData_save_v001, so it is parsed a second time to reach its fields.
        var prefs = JObject.Parse(File.ReadAllText(Path.Combine(GameHost.DataPath, "prefs.json")));
        return JObject.Parse((string)prefs["strings"]["GameData_save_v001"]);
    }

    static List<string> Buttons()
    {
        // The screen dump is line based; First throws, failing the test, if no line starts with
        // [buttons].
        var line = GameHost.Screen.Split('\n').First(l => l.StartsWith("[buttons]"));
        // Entries are split on comma and space and keep any suffix, so tests match names such as
        // "Buy (off)" exactly.
        return line.Substring("[buttons]".Length).Trim().Split(", ").ToList();
    }

    static T Named<T>(string parent, string name) where T : Component
    {
        // Matches both the object's name and its parent's name, since locations reuse child names
        // such as "progress".
        return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name && c.transform.parent.name == parent);
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPos = default(Vector3))
    {
        var go = new GameObject(name);
        // With worldPositionStays false the child keeps its local transform, so localPos is
        // relative to the parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPos;
        return go;
    }

    static GameObject Btn(GameObject parent, string name, UnityEngine.Object target, string method)
    {
        var go = Child(parent, name);
        // The click is wired by method name on the target, like a button set up in a scene.
        go.AddComponent<Button>().onClick.AddPersistentListener(target, method);
        return go;
    }

    // Presses a page's button as the player would: only when shown and interactable.
    static bool Press(Component page, string name)
    {
        // Inactive children are included so a hidden button is still found and then refused below
        // instead of throwing.
        var button = page.GetComponentsInChildren<Button>(true).First(b => b.name == name);
        // A hidden or non-interactable button returns false without invoking, which lets tests
        // assert a refusal.
        if (!Program.Shown(button.gameObject) || !button.IsInteractable())
            return false;
        button.onClick.Invoke();
        // One frame lets the pages react to the press before the caller checks them.
        EngineLoop.Frame();
        return true;
    }

    [Fact]
    public void GarageBuysWithEnoughCoinsUsesOwnedCarsAndTheNextRaceDrivesThatCar()
    {
        // 600 coins afford the second car but not the third.
        StartWithSave(d => d.Coins = 600);
        GameHost.Click("Garage");
        GameHost.Run(2); // the list fills, then moves to the used car
        // the list let go between the first two cars, nearer the first: it settles on the first
        var scroll = GameHost.Find<CarsControllerUI>().GetComponent<ScrollRect>();
        scroll.velocity = new Vector2(5, 0);
        scroll.horizontalNormalizedPosition = 0.2f;
        scroll.velocity = new Vector2(0.5f, 0);
        scroll.horizontalNormalizedPosition = 0.1f;
        GameHost.Run(1.5f);
        Assert.Equal(0f, scroll.horizontalNormalizedPosition, 3);
        GameHost.Click("CarItem(Clone) 2");
        // The third car costs more than 600, so its Buy is listed but off.
        Assert.Contains("Buy (off)", Buttons());
        GameHost.Click("CarItem(Clone) 1");
        Assert.Contains("Buy", Buttons());
        GameHost.Click("Buy");
        var save = Saved();
        // 600 less the second car's price leaves 100, so that car costs 500; the purchase also
        // owns and selects it.
        Assert.Equal(100, (int)save["Coins"]);
        Assert.Equal(1, (int)save["CarSkinId"]);
        Assert.Contains(1, save["AvailableCarSkins"].Values<int>());
        Assert.DoesNotContain("Buy", Buttons());
        // The scene's car is swapped at once, not at the next race.
        Assert.Equal("PlayerCar_1(Clone)", GameHost.Car.name);

        // Use switches between owned cars, and each choice is saved immediately.
        GameHost.Click("CarItem(Clone) 0");
        GameHost.Click("Use");
        Assert.Equal(0, (int)Saved()["CarSkinId"]);
        GameHost.Click("CarItem(Clone) 1");
        GameHost.Click("Use");
        Assert.Equal(1, (int)Saved()["CarSkinId"]);

        GameHost.Click("GarageBack");
        GameHost.Click("Play");
        // OK dismisses the first race's tutorial.
        GameHost.Click("OK");
        GameHost.Run(2);
        Assert.Equal("PlayerCar_1(Clone)", GameHost.Car.name);
        // Past z 5 shows the bought car actually drove.
        Assert.True(GameHost.Car.transform.position.z > 5);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }

    // The older shop: a CarScrollController filling CarPageUIController pages, and a MapPageUIController page beside.
    static T ShopPage<T>(GameObject go, string image) where T : Component
    {
        // The page's fields are plain children handed over by name through Scene.Set, as
        // serialized references in a scene would be.
        var bg = Child(go, "bg").AddComponent<Image>();
        var priceBlock = Child(go, "PriceBlock");
        var priceText = Child(priceBlock, "Price").AddComponent<Text>();
        var img = Child(go, "image").AddComponent<Image>();
        var page = go.AddComponent<T>();
        Scene.Set(page, "bg", bg);
        Scene.Set(page, "priceBlock", priceBlock);
        Scene.Set(page, "priceText", priceText);
        // The picture field's name differs by page type, so the caller passes it.
        Scene.Set(page, image, img);
        Scene.Set(page, "btnSelect", Btn(go, "ShopSelect", page, "OnBtnSelectClick"));
        // Buy sits under PriceBlock, so hiding the price also hides the button.
        var buy = Btn(priceBlock, "ShopBuy", page, "OnBtnBuyClick");
        // Only the car page gets btnBuy assigned; the map page's buy button is reached by name
        // through Press.
        if (page is CarPageUIController)
            Scene.Set(page, "btnBuy", buy);
        return page;
    }

    [Fact]
    public void OlderShopSelectsBuysAndRefusesWithoutCoins()
    {
        StartWithSave(d => d.Coins = 600);
        var shop = new GameObject("Shop");
        // Kept inactive while parts are added, so the components' Awake and OnEnable run only
        // after every field below is set.
        shop.SetActive(false);
        var scroll = shop.AddComponent<CarScrollController>();
        scroll.carPrefab = ShopPage<CarPageUIController>(EngineLoop.CreatePrefab("CarPage"), "carImage");
        scroll.scrollContent = Child(shop, "Content").transform;
        var mapPage = ShopPage<MapPageUIController>(Child(shop, "MapPage"), "mapImage");
        shop.SetActive(true);
        EngineLoop.Frame();

        var pages = scroll.carsList;
        Assert.Equal(3, pages.Count);
        // The first car is owned and selected at start, so both its select button and its price
        // are hidden.
        Assert.False(pages[0].btnSelect.activeSelf || pages[0].priceBlock.activeSelf);
        Assert.Equal("1500", pages[2].priceText.text);
        Assert.NotNull(pages[2].carImage.sprite);
        // 1500 is above 600, so the button is off and Press refuses.
        Assert.False(Press(pages[2], "ShopBuy"));
        // Calling the handler directly skips the button, and the purchase is still refused: the
        // handler checks the coins itself.
        pages[2].OnBtnBuyClick();
        Assert.Equal(600, Data.Coins);
        Assert.DoesNotContain(2, Data.AvailableCarSkins);

        Assert.True(Press(pages[1], "ShopBuy"));
        // 600 - 500 = 100.
        Assert.Equal(100, Data.Coins);
        Assert.Equal(1, Data.CarSkinId);
        Assert.False(pages[1].priceBlock.activeSelf);
        // The first car is no longer selected, so it offers a select button again.
        Assert.True(pages[0].btnSelect.activeSelf);
        Assert.True(Press(pages[0], "ShopSelect"));
        Assert.Equal(0, Data.CarSkinId);
        Assert.True(pages[1].btnSelect.activeSelf);
        // Selecting a skin that is not owned is ignored.
        Data.SetSkinId(2);
        Assert.Equal(0, Data.CarSkinId);

        // Nothing in src hands MapPageUIController its skin: the test does, as its page's owner would.
        mapPage.SetCarViewData(ConfigData.Current.CarSkinsConfig.CarSkinsList[2]);
        EngineLoop.Frame();
        Assert.NotNull(mapPage.mapImage.sprite);
        Assert.True(mapPage.priceBlock.activeSelf);
        // With 100 coins against 1500, the map page refuses too.
        mapPage.OnBtnBuyClick();
        Assert.Equal(100, Data.Coins);
        // 100 + 1400 = 1500, exactly the third car's price.
        Data.AddCoins(1400);
        EngineLoop.Frame();
        // A coin change reaches the car pages without any press.
        Assert.True(pages[2].btnBuy.GetComponent<Button>().interactable);
        Assert.True(Press(mapPage, "ShopBuy"));
        // The map page buys the same skin with all 1500 coins and selects it.
        Assert.Equal(0, Data.Coins);
        Assert.Equal(2, Data.CarSkinId);
        Assert.True(pages[0].btnSelect.activeSelf);

        // the shop closed, coins that come later no longer reach its pages' buttons
        UnityEngine.Object.Destroy(shop);
        // Destroy takes effect at the end of the frame, so this frame runs before more coins
        // arrive.
        EngineLoop.Frame();
        Data.AddCoins(1500);
        EngineLoop.Frame();
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }

    [Fact]
    public void MapShowsEachWorldsProgressPicksAnUnlockedWorldAndRefusesALockedOne()
    {
        StartWithSave(d =>
        {
            // World 0 is well past its unlock distance and its car is upgraded, to check below
            // that the upgrade does not carry into world 1.
            d.CurrentWorld.MaxDistance = 1200;
            d.CurrentWorld.car.EngineLevel = 3;
            // With world 1 in the save's list and world 2 not, only world 2's button is off.
            d.Worlds.Add(new GameData.WorldData { id = 1, MaxDistance = 300 });
        });
        GameHost.Click("Map");
        Assert.Equal(new[] { "World0", "World1", "World2 (off)", "MapBack" }, Buttons());
        Assert.Equal(1f, Named<Image>("Location0", "progress").fillAmount);
        Assert.Equal(Color.green, Named<Image>("Location0", "progress").color);
        // World 1's 300 fills 0.15 of its bar, which makes a span of 2000.
        Assert.Equal(0.15f, Named<Image>("Location1", "progress").fillAmount, 3);
        // A locked world's click changes nothing, and the map stays.
        GameHost.Click("World2");
        Assert.Equal(0, Data.CurrentWorldId);
        Assert.Contains("[MapScreen]", GameHost.Screen);

        GameHost.Click("World1");
        Assert.Equal(1, (int)Saved()["CurrentWorldId"]);
        Assert.Contains("[StartScreen] World: Desert | NextWorld: Snow", GameHost.Screen);
        // Picking a world rebuilds the road from that world's tiles.
        var tiles = UnityEngine.Object.FindObjectsOfType<WorldTileBlock>();
        Assert.NotEmpty(tiles);
        Assert.All(tiles, t => Assert.StartsWith("DesertTile", t.name));
        GameHost.Click("Upgrades");
        // Engine level 3 was set on world 0's car and world 1 shows x1, so car levels are kept per
        // world.
        Assert.Contains("Stat: x1/15", GameHost.Screen);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }

    // The older map: MapScreenUI with MapLocationButtonUI buttons, dots and progress lines, as a scene would hold it.
    [Fact]
    public void OlderMapShowsProgressPicksUnlockedWorldsAndRefusesLockedOnes()
    {
        StartWithSave(d => d.Worlds.Add(new GameData.WorldData { id = 1, MaxDistance = 300 }));
        var mapGo = new GameObject("OldMap");
        // Inactive until the locations are wired, as with the shop.
        mapGo.SetActive(false);
        var map = mapGo.AddComponent<MapScreenUI>();
        var flag = Child(mapGo, "Flag").AddComponent<RectTransform>();
        Scene.Set(map, "flagObject", flag);
        Scene.Set(map, "flagLabel", Child(flag.gameObject, "FlagDistance").AddComponent<Text>());
        var locations = new List<MapScreenUI.MapLocation>();
        for (int id = 0; id < 3; id++)
        {
            var go = Child(mapGo, "OldLocation" + id);
            // The dots sit 300 right and 400 up from each other, so consecutive dots are 500
            // apart.
            var location = new MapScreenUI.MapLocation
            {
                progressLine = Child(go, "line").AddComponent<RectTransform>(), progressImage = Child(go, "progress").AddComponent<Image>(),
                shadow = Child(go, "shadow").AddComponent<Image>(), imageBlock = Child(go, "image"), dotActive = Child(go, "dotActive").AddComponent<Image>(),
                dotPassive = Child(go, "dotPassive").AddComponent<Image>(), dotPoint = Child(go, "dot", new Vector3(300 * id, 400 * id, 0)).AddComponent<RectTransform>(), locationId = id,
            };
            var buttonGo = Child(go, "OldWorld" + id);
            buttonGo.AddComponent<Button>();
            var button = location.locationButton = buttonGo.AddComponent<MapLocationButtonUI>();
            button.WorldId = id;
            buttonGo.GetComponent<Button>().onClick.AddPersistentListener(button, "ButtonClicked");
            // These fields only need objects to show or hide, so empty children serve.
            foreach (var field in new[] { "outlineImage", "shadow", "distanceBlock", "highLightPt" })
                Scene.Set(button, field, Child(buttonGo, field));
            Scene.Set(button, "bg", Child(buttonGo, "bg").AddComponent<Image>());
            Scene.Set(button, "label", Child(buttonGo, "label").AddComponent<Text>());
            Scene.Set(button, "distanceLabel", Child(buttonGo, "distanceLabel").AddComponent<Text>());
            Scene.Set(button, "mapScreen", map);
            locations.Add(location);
        }
        Scene.Set(map, "locations", locations);
        mapGo.SetActive(true);
        EngineLoop.Frame();

        // The first line spans 500, the distance from dot 0 at the origin to dot 1 at (300, 400).
        Assert.Equal(500f, locations[0].progressLine.sizeDelta.x, 2);
        // World 0 has no distance in this save, so its bar is empty; its dot is active because it
        // is the current world.
        Assert.Equal(0f, locations[0].progressImage.fillAmount);
        Assert.True(locations[0].dotActive.gameObject.activeSelf);
        Assert.Equal(0.15f, locations[1].progressImage.fillAmount, 3);
        Assert.Equal("Desert", Named<Text>("OldWorld1", "label").text);
        Assert.Contains("OldWorld2 (off)", Buttons());
        GameHost.Click("OldWorld2");
        Assert.Equal(0, Data.CurrentWorldId);
        GameHost.Click("OldWorld1");
        Assert.Equal(1, (int)Saved()["CurrentWorldId"]);
        // Choosing world 1 moves the active dot to it.
        Assert.True(locations[1].dotActive.gameObject.activeSelf);
        Assert.Contains("[StartScreen] World: Desert", GameHost.Screen);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }

    [Fact]
    public void DailyRewardShowsOnStartAndOnResumeAndCollectsOnceOrTwiceThroughAnAd()
    {
        StartWithSave(d =>
        {
            // 120 minutes away sets the amount, and 25 hours since the last collection makes a
            // reward due.
            d.LastDailyActivity = DateTime.Now.AddMinutes(-120);
            d.dailyReward.lastCollectedTime = DateTime.UtcNow.AddHours(-25);
            // Day 2 collects at day 3's factor.
            d.dailyReward.dayNumber = 2;
            d.OfflineLevel = 2;
        }, "{\"RewardMultiply\":3}");
        GameHost.Run(0.5f);
        // 120 minutes x offline level 2's koeff (2) x RewardMultiply 3 x day 3's 1.8
        Assert.Contains("DailyRewardAmount: 1296 | DailyRewardButton: 1296 | DailyRewardDouble: 2592", GameHost.Screen);
        // Collect pays the single amount: 1296 on top of no coins.
        GameHost.Click("DailyCollect");
        GameHost.Run(2);
        Assert.DoesNotContain("[DailyReward]", GameHost.Screen);
        Assert.Equal(1296, (int)Saved()["Coins"]);
        Assert.Equal(3, Data.dailyReward.dayNumber);

        // Leaving means focus then pause; the times are moved back while paused, and resuming in
        // the reverse order checks again.
        EngineLoop.Focus(false);
        EngineLoop.Pause(true);
        // Another 60 minutes away and 25 more hours since the last collection.
        Data.LastDailyActivity = Data.LastDailyActivity.AddMinutes(-60);
        Data.dailyReward.lastCollectedTime = Data.dailyReward.lastCollectedTime.AddHours(-25);
        EngineLoop.Pause(false);
        EngineLoop.Focus(true);
        GameHost.Run(0.5f);
        // 60 minutes x 2 x 3 x day 4's 2
        Assert.Contains("DailyRewardAmount: 720", GameHost.Screen);
        GameHost.Click("DailyDouble");
        GameHost.Run(2);
        // Double pays twice 720, which is 1440 on top of 1296.
        Assert.Equal(1296 + 1440, (int)Saved()["Coins"]);
        EngineLoop.Focus(false); // the day reached is saved when the player leaves
        Assert.Equal(4, (int)Saved()["dailyReward"]["dayNumber"]);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }

    [Fact]
    public void DailyRewardWaitsADayAndTheMinutesAwayWrapsAfterDaySevenAndRestartsAfterTwoDaysAway()
    {
        GameHost.Start();
        // 23 hours since collection is short of a day.
        var reward = new DailyReward(DateTime.UtcNow.AddHours(-23));
        Data.LastDailyActivity = DateTime.Now.AddMinutes(-60);
        Assert.False(reward.CheckDailyReward());
        reward.lastCollectedTime = DateTime.UtcNow.AddHours(-25);
        // A day has passed but the player was away only 9 minutes: no reward, and the next check
        // time falls between 55 and 60.
        Data.LastDailyActivity = DateTime.Now.AddMinutes(-9);
        Assert.False(reward.CheckDailyReward());
        Assert.InRange(reward.timeToShiftCheck, 55, 60);

        Data.LastDailyActivity = DateTime.Now.AddMinutes(-60);
        // Day 6 collects at day 7's factor 4; offline level 1's koeff is 1.5, and without remote
        // settings the multiplier is 1.
        reward.dayNumber = 6;
        Assert.True(reward.CheckDailyReward());
        Assert.Equal(360, reward.dailyRewardVal); // 60 x 1.5 x 1 x 4
        reward.Collect();
        // After day seven the count wraps to 0.
        Assert.Equal(0, reward.dayNumber);

        reward.dayNumber = 4;
        // 49 hours without collecting is more than two days away.
        reward.lastCollectedTime = DateTime.UtcNow.AddHours(-49);
        Assert.True(reward.CheckDailyReward());
        Assert.Equal(0, reward.dayNumber);
        // The count resets to day 0, so day 1's factor 1 applies: 60 x 1.5 x 1 x 1 = 90.
        Assert.Equal(90, reward.dailyRewardVal);
    }

    [Fact]
    public void AdCoinsButtonShowsWhileAnAdIsReadyAndWatchingPaysPayToViewCoins()
    {
        // Each watched ad pays the remote PayToViewCoins of 250.
        GameHost.Start(dir => ServiceTests.RemoteSettings(dir, "{\"PayToViewCoins\":250}"));
        GameHost.Click("WatchAd");
        Assert.Equal(250, (int)Saved()["Coins"]);
        GameHost.Click("WatchAd");
        Assert.Equal(500, Data.Coins);

        // The rewarded ad is a private field, read by reflection so a load failure can be forced.
        var ad = (RewardedVideoAd)typeof(AdManager).GetField("rewardedVideoAd", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(AdManager.Instance);
        ad.FailToLoad("no fill"); // a failed load asks for another ad: the button stays and pays
        // Just over a second leaves time for the new ad requested after the failure.
        GameHost.Run(1.1f);
        GameHost.Click("WatchAd");
        Assert.Equal(750, Data.Coins);
    }

    [Fact]
    public void SettingsTogglesSoundAndVibrationSavesThemRatesSharesAndOffersNoAdsUnlessPremium()
    {
        GameHost.Start();
        GameHost.Click("Settings");
        // Not premium, so NoAds is offered.
        Assert.Contains("NoAds", Buttons());
        GameHost.Click("SoundToggle");
        Assert.Equal(0f, AudioListener.volume);
        GameHost.Click("VibroToggle");
        // Each toggle is saved as soon as it is clicked.
        Assert.False((bool)Saved()["SoundEnabled"]);
        Assert.False((bool)Saved()["VibroEnabled"]);
        TapticManager.Calls.Clear();
        GameHost.Click("Share");
        // With vibration off, Share gives no haptic, and the share sheet opens once.
        Assert.Empty(TapticManager.Calls);
        Assert.Equal(1, NPBinding.Sharing.SheetsShown);

        // The next start keeps both off, and the toggles say so.
        var prefs = File.ReadAllText(Path.Combine(GameHost.DataPath, "prefs.json"));
        GameHost.Start(dir => File.WriteAllText(Path.Combine(dir, "prefs.json"), prefs));
        // Sound is off from the start, before the settings screen opens.
        Assert.Equal(0f, AudioListener.volume);
        GameHost.Click("Settings");
        Assert.Contains("[SettingsScreen] Off: Sound off | Off: Vibro off", GameHost.Screen);
        GameHost.Click("SoundToggle");
        GameHost.Click("VibroToggle");
        Assert.Equal(1f, AudioListener.volume);
        // Two toggles, one Selection call: vibration was still off at the sound toggle.
        Assert.Equal(new[] { "Selection" }, TapticManager.Calls);
        Assert.True((bool)Saved()["SoundEnabled"] && (bool)Saved()["VibroEnabled"]);

        GameHost.Click("RateUs");
        Assert.Equal(1, NPBinding.Utility.RateMyApp.ReviewsAsked);
        // Rating hides the button and saves that it was done.
        Assert.DoesNotContain("RateUs", Buttons());
        Assert.False((bool)Saved()["RateUsEnabled"]);

        // Rated once, the next start keeps the rate button hidden.
        prefs = File.ReadAllText(Path.Combine(GameHost.DataPath, "prefs.json"));
        GameHost.Start(dir => File.WriteAllText(Path.Combine(dir, "prefs.json"), prefs));
        GameHost.Click("Settings");
        Assert.DoesNotContain("RateUs", Buttons());
        Assert.Contains("Share", Buttons());
        // Premium is set directly; one frame is enough for the screen to drop NoAds.
        Data.PremiumMode = true;
        EngineLoop.Frame();
        Assert.DoesNotContain("NoAds", Buttons());
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }
}
