/*
 * Game-over reward popup. ShowReward fills the labels, picks the title and enables the double
 * button only when a rewarded video is available. Collect or CollectDouble adds the coins, then a
 * coroutine flies 50 coin particles to Target, hides the popup and raises OnRewardCollected. The
 * event reports whether the doubled reward was granted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RewardPopupUI : MonoBehaviour
{
    [SerializeField] private Text rewardLabel;
    [SerializeField] private Text rewardButtonText;
    [SerializeField] private Text doubleRewardButtonText;
    
    [SerializeField] private ParticleSystem coinsParticles;
    [SerializeField] public Transform Target;
    [SerializeField] public float particleSpeed;
    
    [SerializeField] private GameObject title;
    [SerializeField] private GameObject titleLate;
    [SerializeField] private ParticleSystem confettisParticles;

    [SerializeField] private UIButton doubleButton;
    [SerializeField] private Text distance;
    [SerializeField] private GameObject noAdsIcon;
    
    /// <summary>
    /// Base reward kept from ShowReward for the collect methods.
    /// </summary>
    private int reward;
    private GameData gameData;
    private bool doubleClaimed;

    public event Action<bool> OnRewardCollected;

    void Awake () {
        // A no-op handler lets PlayEffectAndClose raise the event without checking for
        // subscribers.
        OnRewardCollected = a => { };
        gameData = GameData.Instance;
    }

    void Start ()
    {
    }

    public void ShowReward(int reward, int dist) {
        UIManager.ShowUiElement("GameOverPopup", "MainScreen");

        this.reward = reward;

        rewardLabel.text = reward.ToString();
        rewardButtonText.text = reward.ToString();
        doubleRewardButtonText.text = (reward * 2).ToString();
      
        IDisposable timer = null;
        // A destroyed gear box shows the alternate title and skips the confetti.
        if (GameController.Instance.player.gearBox.CurrentState == GearBox.State.Destroy)
        {
            title.SetActive(false);
            titleLate.SetActive(true);
        }
        else
        {
            title.SetActive(true);
            titleLate.SetActive(false);
            // Confetti starts 1.5 seconds after showing. The timer is assigned before the callback
            // can run, so it can dispose itself.
            timer = Observable.Timer(TimeSpan.FromSeconds(1.5f)).Subscribe(t =>
            {
                confettisParticles.Stop();
                confettisParticles.Play(true);
                timer.Dispose();
            });
        }
        
        distance.text = dist.ToString();
        doubleButton.Interactable = AdManager.Instance.IsRewardVideoAvailable();
        // Resets the flag for each new showing of the popup.
        doubleClaimed = false;
    }

    /// <summary>
    /// Grants the single reward, so the event reports false, and then shows an interstitial ad.
    /// </summary>
    public void Collect()
    {
        doubleClaimed = false;
        gameData.AddCoins(reward);
        PlayCollectAndClose();
        AdManager.Instance.ShowInterstitial();
    }

   

    

    public void CollectDouble()
    {
        // The callback's bool is true when the video granted the reward. Then 2× is added, for
        // example 40 for a reward of 20. Otherwise the single reward is still given. The popup
        // closes in either case.
        AdManager.Instance.ShowRewardedVideo(a =>
                                             {
                                                 if (a)
                                                 {
                                                     doubleClaimed = true;
                                                     Analytic.ClaimDoubleReward();
                                                     gameData.AddCoins(reward * 2);
                                                 }
                                                 else
                                                 {
                                                     gameData.AddCoins(reward);
                                                 }
                                                 PlayCollectAndClose();
                                             });
    }

    private void PlayCollectAndClose()
	{
		Observable.FromCoroutine(PlayEffectAndClose).Subscribe();
	}

    /// <summary>
    /// Emits 50 particles, hides the popup, and each frame pulls live particles towards Target
    /// until the system stops playing. Only then is OnRewardCollected raised.
    /// </summary>
    private IEnumerator PlayEffectAndClose()
    {
		coinsParticles.Emit(50);
        UIManager.HideUiElement("GameOverPopup", "MainScreen");
        while ( coinsParticles.isPlaying )
        {
            // GetParticles fills the shared 50-slot buffer, matching the 50 emitted, and returns
            // how many are alive.
            int numParticlesAlive = coinsParticles.GetParticles(particles);
            for (int i = 0; i < numParticlesAlive; i++) 
            {
                ParticleSystem.Particle particle = particles[i];
                float dist = Vector3.Distance(Target.position, particle.position);
                // Particles within 0.1 units are left in place.
                if (dist > 0.1f)
                {
                    // Each frame a particle moves deltaTime × particleSpeed of the remaining way.
                    // With speed 5 at 0.02 s it moves 10% per frame.
                    particle.position = Vector3.Lerp(particle.position, Target.position, Time.deltaTime * particleSpeed);
                    particles[i] = particle;
                }
            }

            coinsParticles.SetParticles(particles,numParticlesAlive);
            yield return null;
        }
        
        OnRewardCollected(doubleClaimed);
    }
    
	/// <summary>
	/// A static buffer shared by every popup instance. It is sized for the 50 emitted particles.
	/// </summary>
	private static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[50];
}
