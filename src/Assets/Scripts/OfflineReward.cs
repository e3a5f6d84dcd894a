/*
 * Runs the daily reward popup: it checks whether a reward is due, fills the reward texts and the
 * day strip, shows or queues the screen, and pays coins on collection. A one-shot
 * System.Timers.Timer repeats the check. Its Elapsed handler runs off the main thread and starts
 * the check as a UniRx coroutine, under a lock shared with the resume and destroy handlers.
 * Pausing, losing focus and quitting each stamp the last activity time.
 */
using DoozyUI;
using System;
using System.Collections;
using System.Timers;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class OfflineReward : MonoBehaviour
{
    [SerializeField] private ParticleSystem coinsParticles;
    [SerializeField] public Transform Target;
    [SerializeField] public float particleSpeed;
    [SerializeField] public Text rewardText;
    [SerializeField] private Text rewardBtnText;    
    [SerializeField] public Text rewardTextDouble;
    [SerializeField] private UIButton doubleRewardButton;
    [SerializeField] private UIButton rewardButton;
    [SerializeField] private DaysController daysController;

    private int reward;

    /// <summary>
    /// This timer does not reset itself, so it fires once and must be rearmed by ReSetupTimer after
    /// every check or collection.
    /// </summary>
    private Timer checkDailyTimer;
    private IDisposable checkDailyRoutine;
    private IDisposable adBtnVisibility;
    private bool isCheckingAd;
    private bool isCheckingReward;
    private Coroutine adCheckingRoutine;
    /// <summary>
    /// Guards checkDailyRoutine, which the timer thread replaces while the main thread may dispose
    /// it on resume or destroy.
    /// </summary>
    private readonly object checkDailyLock = new object();

    /// <summary>
    /// Cached and reused by CheckAdAvailability; it counts scaled time, so polling stalls while
    /// Time.timeScale is zero.
    /// </summary>
    WaitForSeconds realSec = new WaitForSeconds(1f);

    void Start()
    {
        checkDailyTimer = new Timer();
        checkDailyTimer.AutoReset = false;
        checkDailyTimer.Elapsed += OnCheckRewardTimerElapsed;

        Observable.FromCoroutine(RewardCheck).Subscribe();
        isCheckingAd = false;
    }

    IEnumerator CheckAvailableAds()
    {
        while (true)
        {
            doubleRewardButton.Interactable = AdManager.Instance.IsRewardVideoAvailable();
            yield return new WaitForSecondsRealtime(1f);
        }
    }        

    /// <summary>
    /// isCheckingReward stays true from entry until the timer is rearmed, which lets
    /// OnApplicationPause skip starting a second check.
    /// </summary>
    private IEnumerator RewardCheck()
    {
        isCheckingReward = true;
        yield return new WaitForSeconds(0.1f);
        if (GameData.Instance.dailyReward.CheckDailyReward())
        {
            Debug.LogFormat("<color=yellow>[AdManager]Awake</color>");
            doubleRewardButton.Interactable = AdManager.Instance.IsRewardVideoAvailable();
            daysController.SetCurrentDayToCollect(GameData.Instance.dailyReward.dayNumber);
            SetReward(GameData.Instance.dailyReward.dailyRewardVal);
            // Outside the main menu, the screen is handed to AddDeferredScreen with MainScreen
            // instead of being shown immediately.
            if (GameController.Instance.CurrentState == GameController.State.MainMenu)
                GameUI.Instance.ShowDailyRewardScreen();
            else
                GameUI.Instance.AddDeferredScreen("DailyReward", "MainScreen");
            if (!isCheckingAd)            
                adCheckingRoutine = StartCoroutine(CheckAdAvailability());            
        }
        ReSetupTimer();

        isCheckingReward = false;
    }

    void OnCheckRewardTimerElapsed(object sender, ElapsedEventArgs e)
    {
        lock (checkDailyLock)
        {
            if (checkDailyRoutine != null)
                checkDailyRoutine.Dispose();

            // Disposing the previous subscription stops the earlier timer-started check before
            // another one starts.
            checkDailyRoutine = Observable.FromCoroutine(RewardCheck).Subscribe();
        }
    }


    void SetReward(int r)
    {
        reward = r;
        rewardText.text = reward.ToString();
        rewardBtnText.text = reward.ToString();
        // With a reward of 150, both single texts show 150 and the double text shows 300.
        rewardTextDouble.text = (reward * 2).ToString();
    }

    public void Collect()
    {
        GameData.Instance.AddCoins(reward);
        GameData.Instance.IsDailyUpdateNeeded(true);
        PlayCollectAndClose();
    }

    public void CollectDouble()
    {
        // The callback runs when AdManager reports a reward (true) or a reward failure (false); a
        // failure still pays the single reward, and in either case the popup closes.
        AdManager.Instance.ShowRewardedVideo((a) =>
        {
            if (a)
            {
                Analytic.ClaimDoubleReward();
                GameData.Instance.AddCoins(reward * 2);
            }
            else
                GameData.Instance.AddCoins(reward);

            GameData.Instance.IsDailyUpdateNeeded(true);
            PlayCollectAndClose();
        });
    }

    private void PlayCollectAndClose()
    {
        // Both buttons are disabled to block a second collection; PlayEffectAndClose re-enables
        // them after hiding the screen.
        rewardButton.Interactable = false;
        doubleRewardButton.Interactable = false;
        // The day strip animation plays first and its completion callback starts the coin effect,
        // while the collection is recorded and the timer is rearmed right away.
        daysController.Collect(GameData.Instance.dailyReward.dayNumber, () =>
        {
            Observable.FromCoroutine(PlayEffectAndClose).Subscribe();
        });
        GameData.Instance.dailyReward.Collect();
        ReSetupTimer();

        if(adCheckingRoutine != null || isCheckingAd)
        {
            StopCoroutine(adCheckingRoutine);
            adCheckingRoutine = null;
            isCheckingAd = false;
        }
    }

    IEnumerator PlayEffectAndClose()
    {
        coinsParticles.Emit(50);
        GameUI.Instance.HideDailyRewardScreen();
        rewardButton.Interactable = true;
        doubleRewardButton.Interactable = true;

        while (coinsParticles.isPlaying)
        {
            int numParticlesAlive = coinsParticles.GetParticles(particles);

            for (int i = 0; i < numParticlesAlive; i++)
            {
                var p = particles[i];
                var distance = Vector3.Distance(Target.position, p.position);
                if (distance > 0.1f)
                {
                    // Each frame, a live particle farther than 0.1 from Target moves by deltaTime
                    // times particleSpeed of its remaining distance: at speed 5 and 60 fps, that
                    // is about 8 percent.
                    p.position = Vector3.Lerp(p.position, Target.position, Time.deltaTime * particleSpeed);
                    particles[i] = p;
                }
            }
            coinsParticles.SetParticles(particles, numParticlesAlive);
            yield return null;
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            GameData.Instance.UpdateLastActivityTime();
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            GameData.Instance.UpdateLastActivityTime();
        }
        else
        {
            lock (checkDailyLock)
            {
                if (checkDailyRoutine != null)
                    checkDailyRoutine.Dispose();
            }

            // On resume, any timer-started check is dropped, and a fresh check runs unless the
            // daily screen was already shown or a check is still in progress.
            if (!GameUI.Instance.shownDaily && !isCheckingReward)
                StartCoroutine(RewardCheck());
        }
    }

    void OnDestroy()
    {
        if (checkDailyTimer != null)
            checkDailyTimer.Dispose();

        lock (checkDailyLock)
        {
            if (checkDailyRoutine != null)
                checkDailyRoutine.Dispose();
        }
    }

    void OnApplicationQuit()
    {
        GameData.Instance.UpdateLastActivityTime();
    }

    private IEnumerator CheckAdAvailability()
    {
        isCheckingAd = true;

        while (true)
        {
            if (AdManager.Instance.IsRewardVideoAvailable())
            {
                doubleRewardButton.Interactable = true;
                isCheckingAd = false;
                yield break;
            }
            yield return realSec;
        }
    }

    private void ReSetupTimer()
    {
        checkDailyTimer.Stop();
        checkDailyTimer.Interval = GameData.Instance.dailyReward.timeToShiftCheck * Constants.TimeConstants.MS_IN_SEC;
        checkDailyTimer.Start();
    }

    private static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[50];
}
