// Stand-in for the WeSdk ad service: plain; LoadAd makes an ad ready (OnAdLoaded), Show raises shown, video
// started/completed, rewarded (rewarded video), closed, and the ad is not ready again until the next LoadAd.
using System;
using UnityEngine;

namespace WeSdk.Api
{
    public static class WeSDK
    {
        public static void Init(string appId)
        {
            Debug.Log("WeSDK.Init " + appId);
        }

        public static void SetGdprConsent(bool consent)
        {
            Debug.Log("WeSDK.SetGdprConsent " + consent);
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdError AdError;
    }

    public class AdError
    {
        public int Code;
        public string Message;

        public override string ToString()
        {
            return Code + ": " + Message;
        }
    }

    public class RewardedEventArgs : EventArgs
    {
    }

    public abstract class AdBase
    {
        public readonly string AdUnitId;
        protected bool ready;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;

        protected AdBase(string adUnitId)
        {
            AdUnitId = adUnitId;
        }

        public void LoadAd()
        {
            Debug.Log(GetType().Name + ".LoadAd " + AdUnitId);
            ready = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsReady()
        {
            return ready;
        }

        public void Show()
        {
            Debug.Log(GetType().Name + ".Show " + AdUnitId + (ready ? "" : " (not ready)"));
            if (!ready)
            {
                NotReady();
                return;
            }
            ready = false;
            OnAdShown?.Invoke(this, EventArgs.Empty);
            Play();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Play()
        {
        }

        protected virtual void NotReady()
        {
        }

        // Host-only: a failed load, as the network may give.
        public void FailToLoad(string message)
        {
            ready = false;
            OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { AdError = new AdError { Code = 3, Message = message } });
        }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) : base(adUnitId)
        {
        }
    }

    public class RewardedVideoAd : AdBase
    {
        public event EventHandler<EventArgs> OnVideoStarted;
        public event EventHandler<EventArgs> OnVideoCompleted;
        public event EventHandler<RewardedEventArgs> OnRewarded;
        public event EventHandler<EventArgs> OnRewardFailed;

        public RewardedVideoAd(string adUnitId) : base(adUnitId)
        {
        }

        protected override void Play()
        {
            OnVideoStarted?.Invoke(this, EventArgs.Empty);
            OnVideoCompleted?.Invoke(this, EventArgs.Empty);
            OnRewarded?.Invoke(this, new RewardedEventArgs());
        }

        protected override void NotReady()
        {
            OnRewardFailed?.Invoke(this, EventArgs.Empty);
        }
    }
}
