using System;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public struct DailyReward
{
    public int dayNumber;
    public DateTime lastCollectedTime;
    public int dailyRewardVal;

    [JsonIgnore]
    public double timeToShiftCheck;

    public DailyReward(DateTime newLastCollectedTime)
    {
        this.lastCollectedTime = newLastCollectedTime;
        this.dayNumber = 0;
        this.dailyRewardVal = 0;
        this.timeToShiftCheck = 86400d;
    }

    private void Reset()
    {
        this.dayNumber = 0;
    }

    public void Collect()
    {
        this.lastCollectedTime = DateTime.UtcNow;
        this.dayNumber++;

        if (this.dayNumber >= 7)
        {
            Reset();
        }
    }

    public bool CheckDailyReward()
    {
        TimeSpan currentDateTimes = DateTime.UtcNow - this.lastCollectedTime;

        if (currentDateTimes.TotalSeconds < 86400d)
        {
            this.timeToShiftCheck = 86400d - currentDateTimes.TotalSeconds;
            return false;
        }

        TimeSpan offlineReward = DateTime.Now - GameData.Instance.LastDailyActivity;

        if (offlineReward.TotalMinutes <= GameSettings.Instance.MinutesBettwenDailyReward)
        {
            this.timeToShiftCheck = (GameSettings.Instance.MinutesBettwenDailyReward - offlineReward.TotalMinutes) * 60;
            return false;
        }

        this.timeToShiftCheck = 86400d;

        if (currentDateTimes.TotalSeconds > 172800d)
        {
            Reset();
        }

        float currentOfflineKoeff = GameData.Instance.GetCurrentOfflineKoeff();
        this.dailyRewardVal = Mathf.CeilToInt((int)offlineReward.TotalMinutes * currentOfflineKoeff * GameSettings.Instance.RewardMultiply * Constants.DailyRewardConstants.DAILY_REWARD_COEFS[this.dayNumber]);

        return true;
    }
}
