/*
 * Serializable state of a daily-reward streak: the zero-based day index, the last collection time
 * and the reward computed for the day. CheckDailyReward decides whether a reward is due, fills
 * dailyRewardVal and sets timeToShiftCheck to the seconds until another check is worthwhile.
 * Collect then stamps the time and advances the day.
 */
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
        this.timeToShiftCheck = Constants.TimeConstants.SECONDS_IN_DAY;
    }

    private void Reset()
    {
        this.dayNumber = 0;
    }

    public void Collect()
    {
        this.lastCollectedTime = DateTime.UtcNow;
        this.dayNumber++;

        // Wrapping at DAYS_IN_WEEK keeps dayNumber in 0..DAYS_IN_WEEK-1, the range used to index
        // DAILY_REWARD_COEFS below.
        if (this.dayNumber >= Constants.TimeConstants.DAYS_IN_WEEK)
        {
            Reset();
        }
    }

    public bool CheckDailyReward()
    {
        TimeSpan currentDateTimes = DateTime.UtcNow - this.lastCollectedTime;

        // Under a day since the last collection means no reward, and the wait is the rest of that
        // day.
        if (currentDateTimes.TotalSeconds < Constants.TimeConstants.SECONDS_IN_DAY)
        {
            this.timeToShiftCheck = Constants.TimeConstants.SECONDS_IN_DAY - currentDateTimes.TotalSeconds;
            return false;
        }

        TimeSpan offlineReward = DateTime.Now - GameData.Instance.LastDailyActivity;

        if (offlineReward.TotalMinutes <= GameSettings.Instance.MinutesBettwenDailyReward)
        {
            this.timeToShiftCheck = (GameSettings.Instance.MinutesBettwenDailyReward - offlineReward.TotalMinutes) * Constants.TimeConstants.SEC_IN_MIN;
            return false;
        }

        this.timeToShiftCheck = Constants.TimeConstants.SECONDS_IN_DAY;

        // A gap of more than two days breaks the streak, so the reward is computed with the
        // day-zero coefficient.
        if (currentDateTimes.TotalSeconds > Constants.TimeConstants.SECONDS_IN_TWO_DAYS)
        {
            Reset();
        }

        float currentOfflineKoeff = GameData.Instance.GetCurrentOfflineKoeff();
        this.dailyRewardVal = Mathf.CeilToInt((int)offlineReward.TotalMinutes * currentOfflineKoeff * GameSettings.Instance.RewardMultiply * Constants.DailyRewardConstants.DAILY_REWARD_COEFS[this.dayNumber]);

        return true;
    }
}
