// The rules the jobs rest on: GearBox's tap windows, GameData (distances, worlds, coins, upgrades, the save),
// ConfigData's formulas and the worlds' multipliers. Values from src/Assets/Resources/CrashyCopsConfig.json.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesTests
{
    // A gear box as the car's prefab sets it (StartSpeed 5, TooSlowSpeed 20), started, its nitro levels logged.
    static GearBox StartedBox(List<int> boosts)
    {
        // Both handlers go on before Start, so nothing Start raises is missed.
        var box = new GearBox { StartSpeed = 5f, TooSlowSpeed = 20f };
        box.OnBooster += level => boosts.Add(level);
        box.Start();
        return box;
    }

    /// <summary>
    /// A started box moved on once by gearTimer seconds, which puts it that far into gear 1's 3 s.
    /// </summary>
    static GearBox BoxAt(float gearTimer, List<int> boosts)
    {
        var box = StartedBox(boosts);
        box.Update(gearTimer);
        return box;
    }

    /// <summary>
    /// The field is private, so it is read by reflection. Renaming it makes GetField return null
    /// and this throw.
    /// </summary>
    static float ExtraBoost(GearBox box) =>
        (float)typeof(GearBox).GetField("extraBoost", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);

    [Fact]
    public void GearBoxWindows()
    {
        GameHost.Start();
        var boosts = new List<int>();
        int early = 0;

        // gear 1 of 3 s, good window the last 1 s, perfect the last 0.3 s of it
        var box = BoxAt(1.95f, boosts);
        // Attached after BoxAt, so it counts only this shift.
        box.OnTooEarlyCall += () => early++;
        // 1.95 s is before the good window opens at 3 - 1 = 2 s. The shift is early, but the gear
        // still moves on to 2.
        box.SwitchGear();
        Assert.Equal((GearBox.State.Running, 2, 1), (box.CurrentState, box.CurrentGear, early));
        // 3 * sqrt(0.2) ≈ 1.342, checked to four decimals.
        Assert.Equal(Mathf.Sqrt(0.2f) * 3f, GameHost.GearTimer(box), 4);

        // a good shift gives the nitro power (4 at level 1), a perfect one five times it
        box = BoxAt(2.05f, boosts);
        // 2.05 s is inside the good window (2-3 s) and before the perfect one opens at 2.7 s.
        box.SwitchGear();
        Assert.Equal((GearBox.State.NitroBoost, 4f), (box.CurrentState, ExtraBoost(box)));
        // 0.05 s short of the perfect window, so still a plain good shift.
        box = BoxAt(2.65f, boosts);
        box.SwitchGear();
        Assert.Equal(4f, ExtraBoost(box));
        box = BoxAt(2.75f, boosts);
        box.SwitchGear();
        // Perfect window: 4 * 5 = 20.
        Assert.Equal(20f, ExtraBoost(box));
        // The list is shared across boxes: level 1 for the two good shifts, 2 for the perfect one,
        // and nothing for the early shift.
        Assert.Equal(new[] { 1, 1, 2 }, boosts);

        // too late: the engine blows
        bool? destroyed = null;
        box = BoxAt(2.9f, boosts);
        box.OnFinished += d => destroyed = d;
        // 2.9 + 0.1 reaches the end of the 3 s gear with no shift.
        box.Update(0.1f);
        Assert.Equal(GearBox.State.Destroy, box.CurrentState);
        Assert.True(destroyed);

        // the last gear: a shift there finishes, too slow when at or under TooSlowSpeed (then blown after 3 s)
        box = StartedBox(boosts);
        destroyed = null;
        box.OnFinished += d => destroyed = d;
        // Zero-time updates between shifts reach gear 3 at 19, just under TooSlowSpeed.
        box.SwitchGear();
        box.Update(0f);
        box.SwitchGear();
        box.Update(0f);
        Assert.Equal(3, box.CurrentGear);
        Assert.Equal(19f, box.CurrentSpeed, 3);
        box.SwitchGear();
        Assert.Equal(GearBox.State.TooSlow, box.CurrentState);
        // The blow comes only after 3 s: nothing at 2.9 s, destroyed by 3.1 s.
        GameHost.Run(2.9f);
        Assert.Null(destroyed);
        GameHost.Run(0.2f);
        Assert.Equal(GearBox.State.Destroy, box.CurrentState);
        Assert.True(destroyed);

        box = StartedBox(boosts);
        destroyed = null;
        box.OnFinished += d => destroyed = d;
        box.SwitchGear();
        box.Update(0f);
        box.SwitchGear();
        // Half a second in gear 3 lifts the speed past 20, so the last shift finishes without a
        // blow.
        box.Update(0.5f);
        Assert.True(box.CurrentSpeed > 20f);
        box.SwitchGear();
        Assert.Equal(GearBox.State.Finish, box.CurrentState);
        Assert.False(destroyed);
    }

    [Fact]
    public void GameDataDistancesWorldsCoinsUpgradesAndTheSave()
    {
        GameHost.Start();
        var data = GameHost.Data;
        var world = data.CurrentWorld;

        // SetDistance: the record only grows, the latest ten distances are kept, the unlock distance opens the next world once
        Assert.False(data.SetDistance(999));
        Assert.False(data.SetDistance(500));
        Assert.Equal(999, world.MaxDistance);
        Assert.Equal(new[] { 999, 500 }, world.LatestDistances);
        Assert.False(data.IsWorldUnlocked(1));
        Assert.True(data.SetDistance(1000));
        Assert.True(data.IsWorldUnlocked(1));
        // A second pass over the unlock distance neither returns true nor adds a world.
        Assert.False(data.SetDistance(1500));
        Assert.Equal(2, data.Worlds.Count);
        // World 2 is still locked, so the switch is refused.
        Assert.False(data.SetCurrentWorld(2));
        Assert.True(data.SetCurrentWorld(1));
        Assert.False(data.SetDistance(1999));
        Assert.True(data.SetDistance(2000));
        Assert.True(data.IsWorldUnlocked(2));
        // World 1 already holds 1999 and 2000. Nine more make eleven, so 1999, the oldest, is
        // dropped.
        for (int d = 1; d <= 9; d++)
            data.SetDistance(d);
        Assert.Equal(new[] { 2000, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, data.CurrentWorld.LatestDistances);
        // Back to world 0, so the prices below are world 0's.
        data.SetCurrentWorld(0);

        // DeductCoins refuses more than there is
        data.Coins = 50;
        // Exactly the balance is allowed and leaves 0.
        Assert.False(data.DeductCoins(51));
        Assert.Equal(50, data.Coins);
        Assert.True(data.DeductCoins(50));
        Assert.Equal(0, data.Coins);

        // the upgrades' prices (level 2 in world 0), refused one coin short, taken when there are enough
        var car = world.car;
        Assert.Equal(new[] { 100, 600, 120, 200, 80 },
            new[] { car.GetNextEnginePrice(), car.GetNextGearsPrice(), car.GetNextAeroPrice(), data.GetNextOfflinePrice(), car.GetNextNitroPrice() });
        // Each balance is one coin short of its price.
        data.Coins = 99;
        Assert.False(car.UpgradeEngine());
        data.Coins = 119;
        Assert.False(car.UpgradeAero());
        data.Coins = 199;
        Assert.False(data.UpgradeOfflineLevel());
        data.Coins = 79;
        Assert.False(car.UpgradeNitroLevel());
        data.Coins = 599;
        Assert.False(car.UpgradeGears());
        // Refused upgrades move no level and take no coins. Gears start at level 3.
        Assert.Equal((1, 3, 1, 1, 1, 599), (car.EngineLevel, car.GearsLevel, car.AeroLevel, data.OfflineLevel, car.NitroLevel, data.Coins));
        // 1100 pays for all five exactly.
        data.Coins = 100 + 600 + 120 + 200 + 80;
        var logged = GameHost.Logged(() =>
            Assert.True(car.UpgradeEngine() && car.UpgradeGears() && car.UpgradeAero() && data.UpgradeOfflineLevel() && car.UpgradeNitroLevel()));
        foreach (var part in new[] { "Engine", "Gears", "Aero", "Offline", "Nitro" })
            Assert.Contains("FB.LogAppEvent Upgrade_Wrld0_" + part + "_" + (part == "Gears" ? 4 : 2), logged);
        Assert.Equal((2, 4, 2, 2, 2, 0), (car.EngineLevel, car.GearsLevel, car.AeroLevel, data.OfflineLevel, car.NitroLevel, data.Coins));
        // At MaxGears the upgrade is refused and the coins stay.
        car.GearsLevel = ConfigData.Current.Gears.MaxGears;
        data.Coins = 100000;
        Assert.False(car.UpgradeGears());
        Assert.Equal(100000, data.Coins);

        // save and load
        data.UnlockSkinId(2);
        data.Save();
        // Clearing the static instance makes the next Instance load from the saved prefs.
        GameHost.SetStatic(typeof(GameData), "_instance", null);
        var loaded = GameData.Instance;
        Assert.NotSame(data, loaded);
        Assert.Equal((100000, 0, 3, 2, 2), (loaded.Coins, loaded.CurrentWorldId, loaded.Worlds.Count, loaded.CarSkinId, loaded.OfflineLevel));
        Assert.Equal(new[] { 0, 2 }, loaded.AvailableCarSkins);
        Assert.Equal(new[] { 999, 500, 1000, 1500 }, loaded.CurrentWorld.LatestDistances);
        // The gears level set to MaxGears comes back as 6.
        Assert.Equal((1500, 2, 6, 2, 2), (loaded.CurrentWorld.MaxDistance, loaded.CurrentWorld.car.EngineLevel, loaded.CurrentWorld.car.GearsLevel, loaded.CurrentWorld.car.AeroLevel, loaded.CurrentWorld.car.NitroLevel));
        Assert.Equal(2000, loaded.GetUnlockedWorld(1).MaxDistance);

        // an unreadable save (or an empty one) gives a fresh save, logged, and written back
        foreach (var bad in new[] { "{not a save", "null" })
        {
            PlayerPrefs.SetString("GameData_save_v001", bad);
            GameHost.SetStatic(typeof(GameData), "_instance", null);
            int errors = Debug.ErrorCount;
            var fresh = GameData.Instance;
            Assert.Equal((GameSettings.Instance.InitCoins, 1, 0, 1), (fresh.Coins, fresh.Worlds.Count, fresh.CurrentWorld.MaxDistance, fresh.CurrentWorld.car.EngineLevel));
            // "null" gives a fresh save without logging an error. Only the malformed text adds
            // one.
            Assert.Equal(bad == "null" ? errors : errors + 1, Debug.ErrorCount);
            Assert.StartsWith("{\"Coins\"", PlayerPrefs.GetString("GameData_save_v001"));
        }
    }

    [Fact]
    public void ConfigFormulasAndTheWorldsMultipliers()
    {
        GameHost.Start();
        // (base^A + B k) (k^C D + E) + F k^G
        var formula = new ConfigData.UpgradeFormula { A = 2, B = 3, C = 1, D = 2, E = 1, F = 4, G = 2 };
        Assert.Equal((9f + 6f) * 5f + 16f, formula.Calculate(3f, 2f));

        var config = ConfigData.Current;
        Assert.Equal((10f, 28f), (config.Engine.GetAcc(1), config.Engine.GetAcc(10)));
        Assert.Equal((45f, 80f), (config.Speed.GetSpeed(1), config.Speed.GetSpeed(2)));
        Assert.Equal((4f, 13f), (config.Nitro.GetPower(1), config.Nitro.GetPower(10)));
        Assert.Equal((1.5f, 200f), (config.Offline.GetKoeff(1), config.Offline.GetPrice(2)));
        // 431.9 and 431 both give 86.
        Assert.Equal(86, config.DistancePrice.GetPrice(431.9f));

        // world 1: prices x2 plus its extras (offline has neither), rewards x1.5
        GameHost.Data.SetDistance(1000);
        GameHost.Data.SetCurrentWorld(1);
        // That makes 300, 1300, 240 and 260.
        Assert.Equal(((50f + 50f) * 2 + 100, (200f + 400f) * 2 + 100, (60f + 60f) * 2, (40f + 40f) * 2 + 100),
            (config.Engine.GetPrice(2), config.Gears.GetPrice(4), config.Speed.GetPrice(2), config.Nitro.GetPrice(2)));
        Assert.Equal(200f, config.Offline.GetPrice(2));
        // 86 * 1.5 = 129.
        Assert.Equal(129, config.DistancePrice.GetPrice(431f));

        // a multiplier of zero or below leaves the value as computed
        var world1 = config.WorldsConfig.GetById(1);
        world1.PriceMultiplier = 0;
        world1.DistanceMultiplier = -1;
        // The multiplier is dropped but the extra 100 is still added: 100 + 100.
        Assert.Equal(100f + 100, config.Engine.GetPrice(2));
        Assert.Equal(86, config.DistancePrice.GetPrice(431f));
    }
}
