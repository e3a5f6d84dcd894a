// Jobs 10-13: come-back notifications, the local and remote config, the debug options, the forced quality.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the game through GameHost.Start, whose optional callback gets the start
/// directory; files written there (remote_settings.json, prefs.json, config.json) are what the
/// started game reads, and PlayerPrefs, Debug.ErrorCount and LocalNotification.Scheduled are then
/// checked.
/// </summary>
public class ServiceTests
{
    /// <summary>
    /// File.WriteAllText replaces any existing file, so the last call before a start decides the
    /// remote settings.
    /// </summary>
    public static void RemoteSettings(string dir, string json) => File.WriteAllText(Path.Combine(dir, "remote_settings.json"), json);

    // 10. Notifications
    // The scheduled come-back notices: the given days after the first activity, moved by shift hours into 9:00-21:00.
    static void AssertComeBackAt(DateTime first, int shift, params int[] days)
    {
        // The count must match exactly, and the order too: the i-th scheduled notice is compared
        // with days[i].
        Assert.Equal(days.Length, LocalNotification.Scheduled.Count);
        for (int i = 0; i < days.Length; i++)
        {
            // Delay is relative to the moment of scheduling, so the absolute time is rebuilt from
            // the current clock, which has moved on since; hence the three-second tolerance below.
            var at = DateTime.Now + LocalNotification.Scheduled[i].Delay;
            Assert.InRange((at - first.AddDays(days[i]).AddHours(shift)).TotalSeconds, -3, 3);
            // The hour is read three seconds later so a notice meant for 09:00:00 that reads as
            // 08:59:58 still passes, while anything from 20:59:57 on fails.
            Assert.InRange(at.AddSeconds(3).Hour, 9, 20);
            Assert.False(string.IsNullOrEmpty(LocalNotification.Scheduled[i].Text));
        }
    }

    [Fact]
    public void ComeBackNotificationsAfterTwoRacesOnPauseAndQuitMovedToAllowedHoursClearedOnResume()
    {
        // One race then Collect is not enough: the pause after it schedules nothing, and only the
        // pause after the second race does.
        GameHost.Start();
        // the save's first activity: 03:00, two to three days ago (days 1 and 2 are gone; 03:00 moves to 09:00)
        var first = DateTime.Now.AddDays(-2).Date.AddHours(3);
        // If it is now before 03:00, 03:00 two days ago is still less than two days back, so one
        // more day is taken: at 01:00 now, first becomes 03:00 three days ago.
        if (first > DateTime.Now.AddDays(-2))
            first = first.AddDays(-1);
        GameHost.Data.FirstActivity = first;
        GameHost.PlayRace();
        GameHost.Click("Collect");
        Program.Do("pause");
        Assert.Empty(LocalNotification.Scheduled);
        Program.Do("resume");

        GameHost.PlayRace();
        GameHost.Click("Collect");
        Program.Do("pause");
        // Days 1 and 2 are already past, so the list starts at day 3; the shift of 6 hours moves
        // 03:00 to 09:00.
        AssertComeBackAt(first, 6, 3, 4, 5, 6, 7, 15);
        Program.Do("resume");
        Assert.Empty(LocalNotification.Scheduled);
        // Quitting schedules the same set again after the resume has cleared it.
        EngineLoop.Quit();
        AssertComeBackAt(first, 6, 3, 4, 5, 6, 7, 15);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }

    [Fact]
    public void ComeBackHoursInsideTheDayStayAndLateOnesMoveToTheNextMorning()
    {
        // 12:30 is inside 9:00-21:00 and stays; 22:30 is too late, and 22.5 + 11 = 33.5 hours
        // lands on 09:30 the next morning.
        foreach (var (hour, shift) in new[] { (12.5, 0), (22.5, 11) })
        {
            GameHost.Start();
            // With the counter already at 2 the pause schedules without any race; the first
            // activity ten days back leaves only the day-15 notice.
            GameHost.Data.PushTriggerCounter = 2;
            var first = DateTime.Now.Date.AddDays(-10).AddHours(hour);
            GameHost.Data.FirstActivity = first;
            Program.Do("pause");
            AssertComeBackAt(first, shift, 15);
        }
    }

    [Fact]
    public void PushNotifyNextDayNoticeOnceWhenDailyPushesOnAndTheOneMinuteNotice()
    {
        // With DailyPushes off in the remote settings, a finished race schedules nothing.
        GameHost.Start(dir => RemoteSettings(dir, "{\"DailyPushes\": false}"));
        PushNotify.OnFinishRace();
        Assert.Empty(LocalNotification.Scheduled);

        GameHost.Start();
        // Taken before scheduling, so the date comparison below uses the same day the notice was
        // computed from.
        var tomorrow = DateTime.Today.AddDays(1);
        PushNotify.OnFinishRace();
        PushNotify.ScheduleOneMinuteAhead();
        PushNotify.OnFinishRace(); // once: a later race neither cancels nor schedules
        // Scheduled keeps call order: index 0 is the next-day notice from the first race, index 1
        // the one-minute notice.
        Assert.Equal(2, LocalNotification.Scheduled.Count);
        var next = LocalNotification.Scheduled[0];
        var at = DateTime.Now + next.Delay;
        Assert.Equal(tomorrow, at.Date);
        // Here 21 is accepted as an hour, unlike in AssertComeBackAt.
        Assert.InRange(at.Hour, 9, 21);
        Assert.False(string.IsNullOrEmpty(next.Text));
        Assert.Equal(TimeSpan.FromMinutes(1), LocalNotification.Scheduled[1].Delay);
    }

    // 11. Config: a config server on the loopback
    sealed class ConfigServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;
        public string Body;
        public int Requests;

        public ConfigServer(int startPrice)
        {
            SetStartPrice(startPrice);
            // Binding to port 0 makes the system pick a free port; it is read and released, then
            // the HTTP listener takes it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            // Serve runs in the background until Dispose closes the listener.
            Task.Run(Serve);
        }

        public void SetStartPrice(int price)
        {
            // Read afresh on each call, so changing the price while the server runs changes what
            // later requests receive.
            var config = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "CrashyCopsConfig.json")));
            config["Engine"]["StartPrice"] = price;
            Body = config.ToString();
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                // GetContextAsync throws once the listener is closed, which ends the loop.
                try { context = await listener.GetContextAsync(); } catch { return; }
                // Counts 404 responses too; the tests compare this total across several starts
                // with the same server.
                Interlocked.Increment(ref Requests);
                var found = context.Request.Url.AbsolutePath == "/config.json";
                context.Response.StatusCode = found ? 200 : 404;
                var bytes = Encoding.UTF8.GetBytes(found ? Body : "not found");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Builds the remote settings JSON pointing configURL2 at this server; any path other than
        /// config.json makes the download fail with 404.
        /// </summary>
        public string Settings(bool download, int index, string path = "config.json") =>
            "{\"RemoteDownload\": " + (download ? "true" : "false") + ", \"ConfigIndex\": " + index + ", \"configURL2\": \"" + Url + path + "\"}";

        public void Dispose() => listener.Close();
    }

    /// <summary>
    /// Runs frames until done returns true or the time is up, then half a second more in any case;
    /// a timeout does not fail by itself, the asserts after it do, and done =&gt; false simply runs
    /// for the given seconds.
    /// </summary>
    static void RunUntil(Func<bool> done, double seconds = 10)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            EngineLoop.Frame();
            Thread.Sleep(2);
        }
        GameHost.Run(0.5f);
    }

    [Fact]
    public void LocalConfigAtStartThenTheRemoteConfigDownloadedAppliedCachedAndReusedForItsIndex()
    {
        using var server = new ConfigServer(500);
        GameHost.Start(dir => RemoteSettings(dir, server.Settings(true, 5)));
        GameHost.Click("Upgrades");
        // 100 comes from the local config; after the download, with StartPrice 500, the same
        // screen shows 550.
        Assert.Contains("[UpgradeScreen] Price: 100 |", GameHost.Screen);
        RunUntil(() => server.Requests > 0 && ConfigData.Current.Engine.StartPrice == 500);
        SROptions.Current.AddTonsOfCash();
        EngineLoop.Frame();
        Assert.Contains("[UpgradeScreen] Price: 550 |", GameHost.Screen);
        // The downloaded body is cached verbatim in the data path and its ConfigIndex is stored in
        // PlayerPrefs.
        Assert.Equal(server.Body, File.ReadAllText(Path.Combine(GameHost.DataPath, "config.json")));
        Assert.Equal(5, PlayerPrefs.GetInt("ConfigIndex", -1));

        // the next start, same ConfigIndex: the cached file, no download (the server now has another config)
        server.SetStartPrice(700);
        // The second start gets copies of the first one's prefs, cached config and remote
        // settings, so it finds the same ConfigIndex 5 stored.
        var previous = GameHost.DataPath;
        GameHost.Start(dir =>
        {
            foreach (var file in new[] { "prefs.json", "config.json", "remote_settings.json" })
                File.Copy(Path.Combine(previous, file), Path.Combine(dir, file));
        });
        RunUntil(() => false, 1);
        // Still the one request from the first start, and the cached 500 applies, not the server's
        // 700.
        Assert.Equal(1, server.Requests);
        Assert.Equal(500, ConfigData.Current.Engine.StartPrice);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }

    [Fact]
    public void RemoteConfigOffDownloadsNothingANewIndexDownloadsAgainAFailedDownloadKeepsTheLocalConfig()
    {
        using var server = new ConfigServer(500);
        // RemoteDownload off: no request, and the local StartPrice of 50 stays.
        GameHost.Start(dir => RemoteSettings(dir, server.Settings(false, 5)));
        RunUntil(() => false, 1);
        Assert.Equal(0, server.Requests);
        Assert.Equal(50, ConfigData.Current.Engine.StartPrice);

        GameHost.Start(dir =>
        {
            RemoteSettings(dir, server.Settings(true, 6));
            // A stored index 5 and a cached config with 900, but the settings ask for 6: the index
            // differs, so the config is downloaded again and its 500 replaces the cached 900.
            File.WriteAllText(Path.Combine(dir, "prefs.json"), "{\"ints\": {\"ConfigIndex\": 5}}");
            File.WriteAllText(Path.Combine(dir, "config.json"), server.Body.Replace("\"StartPrice\": 500", "\"StartPrice\": 900"));
        });
        RunUntil(() => server.Requests > 0 && ConfigData.Current.Engine.StartPrice == 500);
        Assert.Equal(500, ConfigData.Current.Engine.StartPrice);
        Assert.Equal(6, PlayerPrefs.GetInt("ConfigIndex", -1));

        // The path gives 404: the request count reaches 2 with the one from the previous start, an
        // error is logged, the local 50 stays, no index is stored and no cached file is left.
        GameHost.Start(dir => RemoteSettings(dir, server.Settings(true, 7, "missing.json")));
        RunUntil(() => UnityEngine.Debug.ErrorCount > 0);
        Assert.Equal(2, server.Requests);
        Assert.True(UnityEngine.Debug.ErrorCount > 0);
        Assert.Equal(50, ConfigData.Current.Engine.StartPrice);
        Assert.Equal(-1, PlayerPrefs.GetInt("ConfigIndex", -1));
        Assert.False(File.Exists(Path.Combine(GameHost.DataPath, "config.json")));
    }

    // 12. Debug options
    [Fact]
    public void DebugOptionsAddCashUnlockTheNextWorldResetTheSaveAndBuildTheSceneAgain()
    {
        GameHost.Start();
        int coins = GameHost.Data.Coins;
        Program.Do("sroptions AddTonsOfCash");
        // AddTonsOfCash adds exactly 1,000,000 coins.
        Assert.Equal(coins + 1000000, GameHost.Data.Coins);
        Program.Do("sroptions UnlockNextWorld");
        Assert.True(GameHost.Data.IsWorldUnlocked(1));
        Program.Do("sroptions ResetSave");
        Assert.Equal(GameSettings.Instance.InitCoins, GameHost.Data.Coins);
        Assert.False(GameHost.Data.IsWorldUnlocked(1));
        // After ResetSave the stored save holds only the first world.
        Assert.Single(JObject.Parse(PlayerPrefs.GetString("GameData_save_v001"))["Worlds"]);

        GameHost.Run(1); // the garage's list is filled over the first frames (a coroutine that outlives its scene)
        var controller = GameController.Instance;
        Program.Do("sroptions LoadMainScene");
        GameHost.Run(1);
        // Unity's overloaded == treats a destroyed object as null, while the C# reference itself
        // is still set, so Assert.Null would not work here.
        Assert.True(controller == null);
        Assert.NotNull(GameController.Instance);
        Assert.Contains("Record: 0 |", GameHost.Screen);
        Assert.Contains("CoinsLabel: " + GameSettings.Instance.InitCoins, GameHost.Screen);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);

        Program.Do("sroptions LoadWorld001");
        // LoadWorld001 logs exactly one error and still shows the City world.
        Assert.Equal(1, UnityEngine.Debug.ErrorCount);
        Assert.Contains("[StartScreen] World: City", GameHost.Screen);

        // built again, coins and worlds that change later reach the new scene only: the old labels keep their texts, one world is built
        var oldLabels = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.name.EndsWith("CoinsLabel") || t.name == "UnlockDistance").ToList();
        var oldTexts = oldLabels.Select(t => t.text).ToList();
        Program.Do("sroptions LoadMainScene");
        GameHost.Run(1);
        // Counted before the changes below; the same count afterwards shows no further pools were
        // built.
        int pools = UnityEngine.Object.FindObjectsOfType<PathologicalGames.SpawnPool>().Length;
        Program.Do("sroptions AddTonsOfCash");
        Program.Do("sroptions UnlockNextWorld");
        GameHost.Data.SetCurrentWorld(1);
        GameHost.Run(2);
        Assert.Equal(3, oldLabels.Count);
        Assert.Equal(oldTexts, oldLabels.Select(t => t.text));
        Assert.Equal(pools, UnityEngine.Object.FindObjectsOfType<PathologicalGames.SpawnPool>().Length);
        // 2000 is the distance that opens world 2, as in RulesTests.
        Assert.Contains("UnlockDistance: 2000", GameHost.Screen);
    }

    // 13. Quality
    [Fact]
    public void ForcedQualityForThisDeviceModelOnly()
    {
        // Set to 5 first so a change made by ForceQ is visible.
        QualitySettings.SetQualityLevel(5);
        // Only the entry for this device's model applies: the other model's entry, the empty entry
        // between the two colons and the malformed one do not.
        GameHost.Start(dir => RemoteSettings(dir, "{\"ForceQ\": \"Other-Model=3::broken:" + SystemInfo.deviceModel + "=1\"}"));
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        QualitySettings.SetQualityLevel(5);
        // A level that is not a number leaves the quality at 5.
        GameHost.Start(dir => RemoteSettings(dir, "{\"ForceQ\": \"Other-Model=3:" + SystemInfo.deviceModel + "=high\"}"));
        Assert.Equal(5, QualitySettings.GetQualityLevel());
    }
}
