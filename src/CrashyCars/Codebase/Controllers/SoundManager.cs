/*
 * Plays all game audio from one scene-level SoundManager whose instance is stored in Awake and
 * used by the static helpers, so none of them may run before that Awake. In Start it watches the
 * player proxy and, for each new car, ties engine, crash, nitro and gear sounds to the observed
 * state of the car and its gearbox. Those subscriptions are disposed along with the car's
 * GameObject. Global mute works through AudioListener.volume, driven by GameData.SoundEnabled.
 * ButtonSoundClick adds haptic feedback and a click sound to any Button it sits on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UniRx;
using I2.Loc;
using DG.Tweening;

public class ButtonSoundClick : MonoBehaviour
{
    Button btn;

    private void Start()
    {
        btn = GetComponent<Button>();
        if (btn != null)
            btn.onClick.AddListener(btnClick);
    }

    void btnClick()
    {
        // Skips feedback when the button is not interactable at click time.
        if (btn != null && !btn.IsInteractable())
            return;
        TapticFeedback.ButtonClick();
        SoundManager.ButtonClick();
    }
}


public class SoundManager : MonoBehaviour
{
    [SerializeField]
    AudioSource snd_engineStart, snd_motor, snd_nitro, snd_crash, snd_engine_off, 
            snd_click, snd_gearSwitch, snd_bestDistMoved, 
            snd_canBeUpgraded, snd_Upgrade, snd_hitWood, 
            snd_carHit,snd_carWheel, sndScratch,snd_collect;

    [SerializeField]
    AudioClip[] clipCarHits;
    [SerializeField]
    AudioMixer mixer;

    PlayerCar player;

    static SoundManager _instance;
    /// <summary>
    /// Time of the last car-hit sound, shared by all CarHit calls; it starts at 0.
    /// </summary>
    static float lastTimeHitPlayed;


    public static SoundManager Instance
    {
        get
        {
            return _instance;
        }
    }


    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        PlayerProxy.Instance.CurrentPlayer.Subscribe ( a => {
            if(a != null)
                SetupPlayer(a);
        }).AddTo(gameObject);

        OnSoundSettingsChange();
        GameData.Instance.ObserveEveryValueChanged(a => a.SoundEnabled).Subscribe(OnSoundSettingsChange).AddTo(gameObject);
    }

    /// <summary>
    /// Ignores its argument and reads GameData.SoundEnabled, so it works both as a plain call and
    /// as the observer callback: on gives volume 1, off gives 0.
    /// </summary>
    public void OnSoundSettingsChange(bool enabled = true)
    {
        
        if (GameData.Instance.SoundEnabled)
        {
            AudioListener.volume = 1f;
        }
        else
        {
            AudioListener.volume = 0f;
        }
    }

    void SetupPlayer(PlayerCar newPlayer)
    {
        player = newPlayer;

        // Running starts the engine sound and then the motor loop 0.4 s later. Crash and Finished
        // reset the crash source to volume 1 and pitch 1 before playing, because ObstacleCrash
        // randomizes both on the same source. WaitForStop swaps the motor for the engine-off
        // sound.
        player.ObserveEveryValueChanged(a => a.CurrentState).Subscribe ( a => {
            switch (a)
            {
                case PlayerCar.State.Running:
                    snd_engineStart.Play();
                    snd_motor.PlayDelayed(0.4f);
                    break;
                case PlayerCar.State.Crash:
                case PlayerCar.State.Finished:
                    snd_crash.volume = 1;
                    snd_crash.pitch = 1;
                    snd_crash.Play();
                    snd_motor.Stop();
                    break;
                case PlayerCar.State.WaitForStop:
                    snd_motor.Stop();
                    snd_engine_off.Play();
                    break;
            }


        }).AddTo(player.gameObject);

        player.GearBoxCtrl.ObserveEveryValueChanged(a => a.CurrentState)
            .Subscribe (s => { 
                switch (s)
                {
                    case GearBox.State.NitroBoost:
                        // Only the NitroBoost state triggers a sound; other gearbox states are not
                        // handled here.
                        Player_OnBoosterEnabled(true);
                        break;
                }

            }).AddTo(player.gameObject);

        player.GearBoxCtrl.ObserveEveryValueChanged(a => a.GearTimerNormalized).Subscribe(a => {
            // Pitch rises with the gear timer: 0 gives pitch 1, and 0.5 gives 1.5.
            snd_motor.pitch = 1 + a;
        }).AddTo(player.gameObject);

        // The event handler is added once per car, and the gear sound plays only when the event
        // passes false.
        player.GearBoxCtrl.OnSwitchGear += GearBoxCtrl_OnSwitchGear;

    }

    void GearBoxCtrl_OnSwitchGear(bool a)
    {
        if (!a)
            snd_gearSwitch.Play();
    }


    void Player_OnBoosterEnabled(bool obj)
    {
        if (obj)
        {
            snd_nitro.Play();
        }
        else
        {
            snd_nitro.Stop();
        }
    }

    public static void ButtonClick()
    {
        Instance.snd_click.Play();
    }

    public void CollectButtonClick()
    {
        snd_collect.Play();
    }

    public static void BestDistanceMoved()
    {
        Instance.snd_bestDistMoved.Play();
    }

    public static void CanBeUpgraded()
    {
        Instance.snd_canBeUpgraded.Play();
    }

    public static void Upgrade()
    {
        Instance.snd_Upgrade.Play();
    }

    public static void HitWood()
    {
        // One argument is a float, so the float overload is used and pitch lands between 1 and
        // 1.2.
        Instance.snd_hitWood.pitch = Random.Range(1, 1.2f);
        Instance.snd_hitWood.Play();
    }

    public static void CarHit(float volumeAmp = 1)
    {
        var source = Instance.snd_carHit;
        // Picks a random clip; the int Range excludes the length, so clipCarHits must not be
        // empty.
        var clip = Instance.clipCarHits[Random.Range(0, Instance.clipCarHits.Length)];

        var diffTime = Time.time - lastTimeHitPlayed;

        // Throttle: a new hit is dropped only while the source is still playing and less than 0.5
        // s has passed since the last one. For example, a hit at 10.3 s after one at 10.0 s that
        // is still sounding is skipped.
        if (source.isPlaying && diffTime < 0.5f)
            return;

        source.clip = clip;
        source.pitch = Random.Range(0.9f, 1.1f);
        // Volume is 0.3–0.6 scaled by volumeAmp, so an amp of 0.5 gives 0.15–0.3.
        source.volume = Random.Range(0.3f, 0.6f) * volumeAmp;

        source.Play();
        lastTimeHitPlayed = Time.time;
    }

    public static void WheelBrakeStart()
    {
        var snd = Instance.snd_carWheel;
        snd.volume = .5f;
        snd.Play();

        // Fades the brake sound from 0.5 to 0 over 1.5 s with an ease-in sine; playback continues
        // silently until WheelBrakeStop.
        DOTween.To(() => snd.volume, (a) => {
            snd.volume = a;
        } , 0, 1.5f).SetEase(Ease.InSine);
    }

    public static void WheelBrakeStop()
    {
        Instance.snd_carWheel.Stop();
    }

    public static void CarScratchStart()
    {
        var snd = Instance.sndScratch;
        snd.volume = .5f;
        snd.Play();

        // Same fade as the brake sound, applied to the scratch source.
        DOTween.To( () => snd.volume, (a) => {
            snd.volume = a;
        }, 0, 1.5f).SetEase(Ease.InSine);
    }

    public static void CarScratchStop()
    {
        Instance.sndScratch.Stop();
    }

    public static void ObstacleCrash()
    {
        // Shares the crash source with the player crash state and leaves it with a random pitch of
        // 0.8–1.1 and volume of 0.7–1.
        var snd = Instance.snd_crash;
        snd.pitch = Random.Range(0.8f, 1.1f);
        snd.volume = Random.Range(0.7f, 1f);

        snd.Play();
    }
}
