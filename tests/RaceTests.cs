// Jobs 2-4 through the example's scene: the race and its endings, the double reward and the interstitial, upgrades.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using WeSdk.Api;
using Xunit;
using Object = UnityEngine.Object;

public class RaceTests
{
    /// <summary>
    /// Read anew each time, since every race brings a new car and gear box.
    /// </summary>
    static GearBox Box => GameHost.Car.GearBoxCtrl;

    // Runs frames until the condition holds; fails past the given game time.
    public static void RunUntil(Func<bool> condition, float seconds = 40f)
    {
        // Sixty frames count as one second of game time.
        for (int i = 0; i < seconds * 60 && !condition(); i++)
            EngineLoop.Frame();
        // Checked once more so success on the last frame passes. A failure message carries the
        // screen dump.
        Assert.True(condition(), "not reached in " + seconds + " s\n" + GameHost.Screen);
    }

    static bool PopupShown() => GameHost.Screen.Contains("[GameOverPopup]");

    [Fact]
    public void FirstRaceShiftsJumpsPaysAndTheNextRaceShowsTheRecordLineThenBlowsWithoutATap()
    {
        // no jet in the sky (the remote JetOnSky is its chance in percent)
        GameHost.Start(dir => ServiceTests.RemoteSettings(dir, "{\"JetOnSky\":0}"));
        // a second input manager goes, and who subscribes after it still hears the taps
        new GameObject("InputManager").AddComponent<InputManager>();
        EngineLoop.Frame();
        int taps = 0;
        // Subscribed after the second manager went, so it counts taps from the one that stays.
        InputManager.Instance.OnTap += () => taps++;
        GameHost.Click("Play");
        Assert.Contains("[Tutorial]", GameHost.Screen);
        GameHost.Click("OK");
        Assert.Equal(GearBox.State.Running, Box.CurrentState);

        // a good tap (before the perfect part of the window): nitro, then the second gear
        RunUntil(() => GameHost.GearTimer(Box) >= 2.3f);
        // At 2.3 s into the gear the tap is good but not perfect.
        GameHost.Tap();
        Assert.Equal(1, taps);
        Assert.Equal(GearBox.State.NitroBoost, Box.CurrentState);
        Assert.DoesNotContain("PERFECT", GameHost.Screen);
        RunUntil(() => Box.CurrentState == GearBox.State.Running);
        Assert.Equal(2, Box.CurrentGear);

        // a tap too early: the label, and the gear still shifts
        GameHost.Tap();
        Assert.Equal(3, Box.CurrentGear);
        Assert.Contains("TooEarly: TOO EARLY", GameHost.Screen);

        // the tutorial's last call (called once) holds the race until the tap, which is a perfect one
        int lastCalls = 0;
        Box.OnLastCall += () => lastCalls++;
        RunUntil(() => Time.timeScale == 0f, 5);
        float held = GameHost.GearTimer(Box);
        // A second of frames leaves the gear timer unchanged: time scale 0 holds the race.
        GameHost.Run(1);
        Assert.Equal(held, GameHost.GearTimer(Box));
        Assert.Equal(1, lastCalls);
        Assert.Contains("TapNow: TAP NOW!", GameHost.Screen);
        GameHost.Tap();
        Assert.Equal(GearBox.State.NitroBoost, Box.CurrentState);
        Assert.Contains("Perfect: PERFECT!", GameHost.Screen);
        Assert.Equal(1f, Time.timeScale);

        // finish, the jump and the flight, the reward popup
        RunUntil(() => Box.CurrentState == GearBox.State.Finish, 5);
        RunUntil(() => GameHost.Car.CurrentState == PlayerCar.State.WaitForStop, 10);
        // the police car comes under the flying car smoothly, not in one frame
        var follower = GameHost.Find<FollowerCar>();
        float carX = GameHost.Car.transform.position.x;
        GameHost.Run(0.1f);
        // The follower is moved 4 ahead of the car. After one frame it is still more than 3 away,
        // so it closes in gradually.
        follower.GetComponent<BulletUnity.BRigidBody>().SetPositionAndRotation(new Vector3(carX + 4, 0.5f, follower.transform.position.z), Quaternion.identity);
        EngineLoop.Frame();
        Assert.True(follower.transform.position.x > carX + 3, "follower at " + follower.transform.position.x);
        RunUntil(() => GameHost.Car.transform.position.y > 20f, 5);
        var logged = GameHost.Logged(() => RunUntil(PopupShown));
        int distance = (int)GameHost.Car.Distance;
        // the finish is logged with its score, the car's levels and the config; the follower's explosion played once
        // and stopped; the jet did not come
        Assert.Contains($"FB.LogAppEvent Finish_World_0_0 score={distance} engine=1 nitro=1 config=0", logged);
        var explode = follower.GetComponentsInChildren<ParticleSystem>().First(p => p.name == "explodeParticles");
        Assert.Equal((1, false), (explode.playCount, explode.isPlaying));
        Assert.Equal("Disabled", typeof(AirplaneManager).GetField("currentState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameHost.Find<AirplaneManager>()).ToString());
        int reward = ConfigData.Current.DistancePrice.GetPrice(distance);
        Assert.True(distance > 300 && reward > 0);
        Assert.Contains($"Reward: {reward} | RewardButton: {reward} | DoubleRewardButton: {reward * 2} | Title: FINISH! | RaceDistance: {distance}", GameHost.Screen);

        GameHost.Click("Collect");
        RunUntil(() => GameHost.Screen.Contains("[StartScreen]"), 5);
        GameHost.Run(2);
        Assert.Equal(reward, GameHost.Data.Coins);
        Assert.Contains("CoinsLabel: " + reward, GameHost.Screen);

        // the next race: no tutorial, the record line at the distance; no tap blows the engine
        GameHost.Click("Play");
        Assert.DoesNotContain("[Tutorial]", GameHost.Screen);
        // The record line stands at z equal to the last race's distance.
        Assert.Contains(Object.FindObjectsOfType<DistanceScore3DUI>(), p => p.transform.position.z == distance);
        // With no tap the box ends in Destroy or Standby.
        RunUntil(() => Box.CurrentState == GearBox.State.Destroy || Box.CurrentState == GearBox.State.Standby, 5);
        Assert.Equal(PlayerCar.State.Crash, GameHost.Car.CurrentState);
        RunUntil(PopupShown, 15);
        Assert.Contains("TitleLate: ENGINE BLOWN!", GameHost.Screen);
        Assert.DoesNotContain("FINISH!", GameHost.Screen);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void TooSlowAtTheLastGearCrashes()
    {
        GameHost.Start();
        GameHost.Click("Play");
        GameHost.Click("OK");
        // Early taps still shift, so two quick taps reach gear 3.
        GameHost.Tap();
        GameHost.Tap();
        Assert.Equal(3, Box.CurrentGear);
        // A tap at gear 3 while at or below TooSlowSpeed gives TooSlow instead of a shift.
        GameHost.Tap();
        Assert.Equal(GearBox.State.TooSlow, Box.CurrentState);
        Assert.True(Box.CurrentSpeed <= Box.TooSlowSpeed);
        GameHost.Run(0.5f);
        Assert.Contains("TooSlow: TOO SLOW!", GameHost.Screen);
        Assert.Equal(GearBox.State.TooSlow, Box.CurrentState);
        RunUntil(() => GameHost.Car.CurrentState == PlayerCar.State.Crash, 3);
        RunUntil(PopupShown, 15);
        Assert.Contains("TitleLate: ENGINE BLOWN!", GameHost.Screen);

        // the first ground contact falling faster than 30: the fall is held at 30, not turned upward
        var ground = new GameObject("BCollider").AddComponent<BulletUnity.BRigidBody>();
        // A made-up contact between the car's body and a ground body, enough for the collision
        // handler.
        var manifold = new BulletSharp.PersistentManifold { Body0 = GameHost.Car.Body.RigidBody, Body1 = ground.RigidBody };
        manifold.Contacts.Add(new BulletSharp.ManifoldPoint());
        var contact = new BulletUnity.BCollisionCallbacksDefault.PersistentManifoldList();
        contact.manifolds.Add(manifold);
        GameHost.Car.Body.velocity = new Vector3(0, -40, 20);
        GameHost.Car.GetComponent<PlayerCollisions>().BOnCollisionEnter(ground.RigidBody, contact);
        Assert.Equal(-30f, GameHost.Car.Body.velocity.y);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void ARacePastTheUnlockDistanceUnlocksTheNextWorldAndOpensTheMapWithIt()
    {
        GameHost.Start();
        // Aero 3 lets this race pass world 0's 1000 unlock.
        GameHost.Data.CurrentWorld.car.AeroLevel = 3;
        GameHost.PlayRace(2.85f);
        Assert.True(GameHost.Car.Distance > 1000, "distance " + GameHost.Car.Distance);
        Assert.True(GameHost.Data.IsWorldUnlocked(1));
        Assert.False(GameHost.Data.IsWorldUnlocked(2));
        GameHost.Click("Collect");
        // An unlock opens the map instead of the start screen.
        RunUntil(() => GameHost.Screen.Contains("[MapScreen]"), 5);
        var screen = GameHost.Screen;
        Assert.DoesNotContain("[StartScreen]", screen);
        Assert.Contains("New world unlocked!", screen);
        Assert.Contains("World1,", screen);
        Assert.Contains("World2 (off)", screen);
        var highlighted = Object.FindObjectsOfType<Text>().Where(t => t.name == "Highlight" && Program.Shown(t.gameObject)).ToList();
        Assert.Single(highlighted);
        Assert.Equal("Location1", highlighted[0].transform.parent.name);
        Assert.Equal(0, Debug.ErrorCount);
    }

    // A race without a tap: the engine blows and the popup comes.
    static void BlowARace()
    {
        GameHost.Click("Play");
        // The tutorial comes only while it is still needed, so later races skip the OK.
        if (GameHost.Screen.Contains("[Tutorial]"))
            GameHost.Click("OK");
        RunUntil(PopupShown, 15);
    }

    [Fact]
    public void DoubleRewardThroughTheRewardedAdAndTheInterstitialAfterItsWait()
    {
        GameHost.Start();
        // Turned off so every race here goes without the tutorial.
        GameHost.Data.activeTutorialNeeded = false;
        int rewarded = 0, interstitials = 0;
        var field = BindingFlags.Instance | BindingFlags.NonPublic;
        ((AdBase)typeof(AdManager).GetField("rewardedVideoAd", field).GetValue(AdManager.Instance)).OnAdShown += (s, e) => rewarded++;
        ((AdBase)typeof(AdManager).GetField("interstitialAd", field).GetValue(AdManager.Instance)).OnAdShown += (s, e) => interstitials++;

        // Collect before the interstitial's wait: the reward, no ad
        BlowARace();
        int reward = ConfigData.Current.DistancePrice.GetPrice((int)GameHost.Car.Distance), coins = GameHost.Data.Coins;
        GameHost.Click("Collect");
        Assert.Equal(coins + reward, GameHost.Data.Coins);
        Assert.Equal(0, interstitials);

        // CollectDouble: the rewarded ad, twice the reward
        RunUntil(() => GameHost.Screen.Contains("[StartScreen]"), 5);
        BlowARace();
        Assert.DoesNotContain("CollectDouble (off)", GameHost.Screen);
        reward = ConfigData.Current.DistancePrice.GetPrice((int)GameHost.Car.Distance);
        coins = GameHost.Data.Coins;
        GameHost.Click("CollectDouble");
        Assert.Equal(coins + 2 * reward, GameHost.Data.Coins);
        Assert.Equal(1, rewarded);
        Assert.Equal(0, interstitials);

        // past the wait, Collect shows the interstitial
        RunUntil(() => GameHost.Screen.Contains("[StartScreen]"), 5);
        // Brings game time to 40 s, past the interstitial's wait.
        GameHost.Run(40 - Time.time);
        BlowARace();
        reward = ConfigData.Current.DistancePrice.GetPrice((int)GameHost.Car.Distance);
        coins = GameHost.Data.Coins;
        GameHost.Click("Collect");
        Assert.Equal(1, interstitials);
        Assert.Equal(1, rewarded);
        Assert.Equal(coins + reward, GameHost.Data.Coins);
        Assert.Equal(0, Debug.ErrorCount);
    }

    static UpgradePageUI Page(UpgradePageUI.TypeOfUpgrade type) =>
        Object.FindObjectsOfType<UpgradePageUI>().First(p => p.upgradeType == type);

    static int Price(UpgradePageUI.TypeOfUpgrade type) =>
        int.Parse(Page(type).GetComponentsInChildren<Text>().First(t => t.name == "Price").text);

    /// <summary>
    /// The order must match the enum order in UpgradePageUI.TypeOfUpgrade, since the upgrade loop
    /// pairs them by index.
    /// </summary>
    static int[] Levels()
    {
        var car = GameHost.Data.CurrentWorld.car;
        return new[] { car.EngineLevel, car.GearsLevel, car.AeroLevel, GameHost.Data.OfflineLevel, car.NitroLevel };
    }

    static bool BadgeShown(int i) => GameHost.Find<BadgesUI>().transform.Find("Badge" + i).gameObject.activeSelf;

    [Fact]
    public void UpgradesTakeThePriceFollowTheCoinsHideAtTheMaximaAndReachTheNextRace()
    {
        GameHost.Start();
        var types = (UpgradePageUI.TypeOfUpgrade[])Enum.GetValues(typeof(UpgradePageUI.TypeOfUpgrade));
        // Exactly the five first prices, so the loop ends at 0 coins.
        GameHost.Data.Coins = 100 + 600 + 120 + 200 + 80;
        GameHost.Run(0.1f);
        Assert.All(Enumerable.Range(0, 5), i => Assert.True(BadgeShown(i)));
        GameHost.Click("Upgrades");
        for (int i = 0; i < types.Length; i++)
        {
            int coins = GameHost.Data.Coins, price = Price(types[i]);
            var before = Levels();
            GameHost.Click("Upgrade" + types[i]);
            Assert.Equal(coins - price, GameHost.Data.Coins);
            Assert.Equal(before[i] + 1, Levels()[i]);
        }
        Assert.Equal(0, GameHost.Data.Coins);
        // Gears start at 3, the others at 1.
        Assert.Equal(new[] { 2, 4, 2, 2, 2 }, Levels());
        Assert.True(GameHost.Car.GetComponentsInChildren<ParticleSystem>().First(p => p.name == "upgradeParticles").playCount > 0);

        // too few coins: the buttons are off and a press spends nothing
        foreach (var type in types)
        {
            Assert.Contains("Upgrade" + type + " (off)", GameHost.Screen);
            GameHost.Click("Upgrade" + type);
        }
        Assert.Equal(0, GameHost.Data.Coins);
        Assert.Equal(new[] { 2, 4, 2, 2, 2 }, Levels());

        // the badges and buttons follow the coins: 130 buys the engine (125) and the nitro (100) only
        GameHost.Data.Coins = 130;
        GameHost.Run(0.1f);
        Assert.Equal(new[] { true, false, false, false, true }, Enumerable.Range(0, 5).Select(BadgeShown));
        Assert.Contains("UpgradeEngine, UpgradeGearbox (off), UpgradeAerodynamics (off), UpgradeOffline (off), UpgradeNitroPower,", GameHost.Screen);

        // at the world's maxima (engine 10, gears 5, nitro 10) the buttons hide
        var car = GameHost.Data.CurrentWorld.car;
        // One step short of each maximum. 300 + 700 + 240 buys exactly the engine, gearbox and
        // nitro steps.
        car.EngineLevel = 9;
        car.NitroLevel = 9;
        GameHost.Data.Coins = 300 + 700 + 240;
        GameHost.Run(0.1f);
        foreach (var type in new[] { "Engine", "Gearbox", "NitroPower" })
            GameHost.Click("Upgrade" + type);
        Assert.Equal(0, GameHost.Data.Coins);
        Assert.Equal(new[] { 10, 5, 2, 2, 10 }, Levels());
        var buttons = GameHost.Screen.Split('\n').First(l => l.StartsWith("[buttons]"));
        Assert.DoesNotContain("UpgradeEngine", buttons);
        Assert.DoesNotContain("UpgradeGearbox", buttons);
        Assert.DoesNotContain("UpgradeNitroPower", buttons);

        // the next race's gear box: acceleration, gears, top speed, nitro
        GameHost.Click("UpgradesBack");
        GameHost.Click("Play");
        GameHost.Click("OK");
        // Each is a base plus a step per level: engine 10 gives 8 + 2 x 10, aero 2 gives 10 + 35 x
        // 2, nitro 10 gives 3 + 10.
        Assert.Equal(8f + 2 * 10, Box.StartAcceleration);
        Assert.Equal(5, Box.TotalGears);
        Assert.Equal(10f + 35 * 2, Box.MaxSpeed);
        Assert.Equal(3f + 10, Box.boostPercentage);
        Assert.Equal(0, Debug.ErrorCount);
    }
}
