// Starts the game for a test as the example does: a fresh engine, an empty (or prepared) persistentDataPath, the
// example's scene, and the player's actions.
using System;
using System.IO;
using System.Reflection;
using TapticPlugin;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share static engine and game state, so the assembly turns test parallelization off.
/// </summary>
public static class GameHost
{
    public static string DataPath { get; private set; }

    // prepare may write files (prefs.json, remote_settings.json, config.json) into the data folder before the start.
    public static void Start(Action<string> prepare = null)
    {
        // Statics outlive a test, so every one the game keeps is reset here before the scene
        // starts.
        EngineLoop.Reset();
        // A new GUID folder per start, so no test sees files left by another.
        DataPath = Path.Combine(Path.GetTempPath(), "crashy-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("CRASHY_DATA_PATH", DataPath);
        SetStatic(typeof(GameData), "_instance", null);
        SetStatic(typeof(PushNotify), "scheduled24", false);
        ConfigData.Current = new ConfigData();
        I2.Loc.LocalizationManager.Reset();
        LocalNotification.Scheduled.Clear();
        TapticManager.Calls.Clear();
        NPBinding.Reset();
        // Runs after the folder exists and the statics are reset, and before Scene.Start, so the
        // start sees the prepared files.
        prepare?.Invoke(DataPath);
        Scene.Start();
        // One frame, so the scene's start-up has run before the test acts.
        EngineLoop.Frame();
    }

    public static void SetStatic(Type type, string field, object value)
    {
        // GetField gives null for a wrong name, so a typo throws NullReferenceException here
        // rather than passing silently.
        type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    public static GameData Data => GameData.Instance;
    public static PlayerCar Car => PlayerProxy.Instance.CurrentPlayer.Value;
    public static string Screen => Program.ScreenText();

    public static void Run(float seconds) => EngineLoop.Run(seconds);

    public static void Tap()
    {
        Input.PressMouseButton(0);
        EngineLoop.Frame();
    }

    // Presses a shown button, toggle or UIButton, as the example's `click` does; fails the test when there is none.
    public static void Click(string name)
    {
        Assert.True(Program.Click(name), "nothing to click named " + name + "\n" + Screen);
        EngineLoop.Frame();
    }

    /// <summary>
    /// Index 0 throws when there is no such object.
    /// </summary>
    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>()[0];

    // Plays a race from the main menu: Play (and the tutorial's OK when it shows), then a tap in each gear's window
    // (at the given time into the gear), then waits for the reward popup.
    public static void PlayRace(float tapAt = 2.3f)
    {
        Click("Play");
        if (Screen.Contains("[Tutorial]"))
            Click("OK");
        var gearBox = Car.GearBoxCtrl;
        // The 40-gear cap keeps a stuck gearbox from hanging the test.
        for (int i = 0; i < 40 && gearBox.CurrentState != GearBox.State.Finish && gearBox.CurrentState != GearBox.State.Destroy; i++)
        {
            while (gearBox.CurrentState == GearBox.State.NitroBoost)
                EngineLoop.Frame();
            if (gearBox.CurrentState != GearBox.State.Running)
                break;
            // With time stopped the gear timer never advances, so waiting stops there too.
            while (Time.timeScale > 0 && GearTimer(gearBox) < tapAt)
                EngineLoop.Frame();
            Tap();
            while (gearBox.CurrentState == GearBox.State.NitroBoost)
                EngineLoop.Frame();
        }
        // Leaves time for the finish and the reward popup.
        Run(30);
    }

    // The lines the game logs (Debug's, the analytics stand-ins') while the action runs.
    public static string Logged(Action action)
    {
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        // The console is restored even when the action throws.
        try { action(); } finally { Console.SetOut(stdout); }
        return log.ToString();
    }

    public static float GearTimer(GearBox gearBox)
    {
        // The unboxing cast needs the field to be a float exactly.
        return (float)typeof(GearBox).GetField("gearTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gearBox);
    }
}
