/*
 * Static helpers that report gameplay, economy and error events, sending each event to both
 * GameAnalytics and Facebook app events. Several event names embed the current world id read from
 * GameData, so the same action in different worlds is counted as separate events. GameAnalytics
 * design event ids are colon-separated hierarchies, while the Facebook names use underscores or
 * plain strings.
 */
using System;
using Facebook.Unity;
using GameAnalyticsSDK;
using System.Collections.Generic;

public class Analytic
{
    public static void Init()
    {
        GameAnalytics.Initialize();
        FB.Init();
    }

    public static void StartRace()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "gameworld" + GameData.Instance.CurrentWorldId);
        FB.LogAppEvent("StartRace");
    }

    /// <summary>
    /// The score goes raw to GameAnalytics and as whole thousands into the Facebook event name: a
    /// score of 2750 in world 3 gives km 2 and the event Finish_World_3_2, with the engine and
    /// nitro levels and the config index attached as parameters.
    /// </summary>
    public static void FinishRace(int score)
    {
        int km = (int)(score / 1000f);

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "gameworld" + GameData.Instance.CurrentWorldId, score);
        Dictionary<string, object> props = new Dictionary<string, object>();
        GameData gameData = GameData.Instance;

        props.Add("score", score);
        props.Add("engine", gameData.CurrentWorld.car.EngineLevel);
        props.Add("nitro", gameData.CurrentWorld.car.NitroLevel);
        props.Add("config", GameSettings.Instance.ConfigIndex);

        FB.LogAppEvent("Finish_World_" + GameData.Instance.CurrentWorldId + "_" + km, null, props);
    }

    /// <summary>
    /// GameAnalytics receives the full exception text from ToString, including the stack trace,
    /// while Facebook gets only the message as a parameter.
    /// </summary>
    public static void LogException(Exception ex)
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        props.Add("message", ex.Message);
        GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, ex.ToString());
        FB.LogAppEvent("Exception", null, props);
    }

    public static void ClaimDoubleReward()
    {
        GameAnalytics.NewDesignEvent("Claim:DoubleReward");
        FB.LogAppEvent("ClaimDoubleReward");
    }

    public static void PlayMiniGameWithAds()
    {
        GameAnalytics.NewDesignEvent("Ads:PlayMiniGame");
        FB.LogAppEvent("PlayMiniGameWithAds");
    }

    public static void LogError(string error)
    {
        GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, error);
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("error", error);
        FB.LogAppEvent("LogError", null, dict);
    }

    /// <summary>
    /// The bool is formatted by ToString, so the event names end in True or False.
    /// </summary>
    public static void SwitchWithNitro(bool nitro)
    {
        GameAnalytics.NewDesignEvent("Switch:Nitro:" + nitro);
        FB.LogAppEvent("SwithWithNitro_" + nitro);
    }

    /// <summary>
    /// The new level is sent to GameAnalytics as the design event value but is built into the
    /// Facebook event name, which gives a distinct Facebook event for each world, part and level.
    /// </summary>
    public static void UserUpgrade(string part, int toLevel)
    {
        GameAnalytics.NewDesignEvent("Upgrade:World" + GameData.Instance.CurrentWorldId + ":" + part, toLevel);
        FB.LogAppEvent("Upgrade_Wrld" + GameData.Instance.CurrentWorldId + "_" + part + "_" + toLevel);
    }

    public static void CarPurchased(int carId)
    {
    }

    public static void MiniGameWon(int amount)
    {
        GameAnalytics.NewDesignEvent("MiniGame:Won", amount);
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("amount", amount);
        FB.LogAppEvent("MiniGameWon", null, dict);
    }

    public static void ConfigDownloaded()
    {
        GameAnalytics.NewDesignEvent("Config:Downloaded");
        FB.LogAppEvent("ConfigDownloaded");
    }

    public static void HaveDeviceNotifyToken()
    {
        GameAnalytics.NewDesignEvent("Config:HaveDeviceNotifyToken");
        FB.LogAppEvent("HaveDeviceNotifyToken");
    }

    public static void UnlockedWorld(int wrldId)
    {
        GameAnalytics.NewDesignEvent("Unlock:World" + wrldId);
        FB.LogAppEvent("UnlockWorld_" + wrldId);
    }

    public static void SelectWorld(int wrldId)
    {
        GameAnalytics.NewDesignEvent("Select:World" + wrldId);
        FB.LogAppEvent("SelectWorld_" + wrldId);
    }
}
