/*
 * Runs the in-game and main-menu HUD: speed readout, gear panel, timed pop-up labels, tutorial
 * pause and world unlock progress. Awake stores the static instance and hides every pop-up, and
 * Start then wires it to live data. Each player published by PlayerProxy gets its gearbox events
 * and speed binding. The game controller's state refreshes the free-play badge on the main menu,
 * and changes to the current world redraw the progress bar. The public methods show or hide
 * screens through DoozyUI's UIManager, including a single deferred screen slot.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using DoozyUI;

public class GameUI : MonoBehaviour {
    [SerializeField]
    private Text labelSpeed;
    [SerializeField]
    private GameObject tooSlowNotify;
    [SerializeField]
    private GameObject perfectLabel;
    [SerializeField]
    private GameObject earlyLabel;
    [SerializeField]
    private GameObject gearBoxUI;
    [SerializeField]
    private GameObject tapFlashTutor;
    [SerializeField]
    private GameObject freePlayBadge;
    [SerializeField]
    GameController gameController;
    [SerializeField]
    private Text currentLocation;
    [SerializeField]
    private Text nextUnlockLocation;
    [SerializeField]
    private Image unlockProgress;
    [SerializeField]
    private Color progressFillColor;
    [SerializeField]
    private Color progressCompletedColor;
    [SerializeField]
    private MapScreenUI1 mapScreenUI;
    [SerializeField]
    private GameObject mapButtonBadge;

    [SerializeField]
    private GameObject newWorldNotifyPrefab;

    [SerializeField]
    private GameObject rateUsBtn;

    public bool shownDaily { get; private set; }

    private static GameUI _instance;
    public static GameUI Instance {
        get { return _instance; }
    }

    private PlayerCar player;

    private bool waitingForTap;

    private GameData gameData;
    private int lastCallCounter;
    private int tooEarlyCounter;


    private bool hasDeferredScreen;
    private KeyValuePair<string, string> deferredScreen;

    private void Start() {
        gameData = GameData.Instance;
        
        mapButtonBadge.SetActive(false);
        rateUsBtn.SetActive(gameData.RateUsEnabled);

        PlayerProxy.Instance.CurrentPlayer
            .Subscribe(p => {
                if (Debug.isDebugBuild)
                    Debug.LogWarning(">>>>>> GameUI subcribing to the new player: " + p);
                if (p == null)
                    return;

                player = p;
                // ObserveEveryValueChanged polls the gearbox each frame and writes the truncated
                // speed to the label. AddTo ends these streams when the player's GameObject is
                // destroyed.
                player.GearBoxCtrl.ObserveEveryValueChanged(a => (int)a.CurrentSpeed)
                    .SubscribeToText(labelSpeed)
                    .AddTo(player.gameObject);

                // These handlers are attached to each new player's gearbox. Only the tutorial
                // counter and the too-early handler detach themselves.
                player.GearBoxCtrl.OnSwitchGear += GearBoxCtrl_OnSwitchGear;
                player.GearBoxCtrl.OnBooster += GearBoxCtrl_OnBooster;
                player.GearBoxCtrl.OnLastCall += GearBoxCtrl_OnLastCall;
                player.GearBoxCtrl.OnFinished += GearBoxCtrl_OnFinished;

                if (GameData.Instance.activeTutorialNeeded)
                    player.GearBoxCtrl.OnFinished += GearBoxCtrl_TutorCounter;

                player.GearBoxCtrl.ObserveEveryValueChanged(a => a.CurrentState)
                    .Subscribe(a => {
                        switch (a) {
                            case GearBox.State.TooSlow:
                                GameEvents_OnTooSlow();
                                break;
                        }
                    })
                    .AddTo(player.gameObject);


                if (GameData.Instance.tooEarlyLabelIsNeeded)
                    player.GearBoxCtrl.OnTooEarlyCall += GearBoxCtrl_OnTooEarlyCall;
            }
        );

        GameEvents.OnMiniGameClosed += GameEvents_OnMiniGameClosed;

        // Entering MainMenu rechecks the free-play badge, as does closing the mini game.
        gameController.ObserveEveryValueChanged(a => a.CurrentState)
            .Subscribe(a => {
                switch (a) {
                    case GameController.State.MainMenu:
                        CheckFreePlayBadge();
                        break;
                }
            });

        gameData.ObserveEveryValueChanged(a => a.CurrentWorldId)
            .Subscribe(a => OnCurrentWorldChanged(a))
            .AddTo(this.gameObject);


    }

    public void HideRateUs() {
        rateUsBtn.SetActive(false);
    }

    public void ShowStartScreen() {

        UIManager.ShowUiElement("StartScreen", "MainScreen");

        // The world observer fires only when the id changes, so this call refreshes the bar for
        // distance gained in the same world.
        OnCurrentWorldChanged(gameData.CurrentWorldId);
    }
    public void ShowMapScreen(bool doHighlight = false) {
        UIManager.HideUiElement("StartScreen", "MainScreen");
        UIManager.ShowUiElement("MapScreen", "MainScreen");
        mapScreenUI.ShowScreen(doHighlight);

        if (doHighlight)
            UIManager.ShowNotification(newWorldNotifyPrefab, 5f, false);
    }

    private void OnCurrentWorldChanged(int curWorldId) {
        var worldData = ConfigData.Current.WorldsConfig.WorldConfigList
            .Find(w => w.WorldId == curWorldId);
        if (worldData != null)
            currentLocation.text = Loc.Get(worldData.Name);

        var currentWorldUnlockDistance = ConfigData.Current.WorldsConfig.GetById(gameData.CurrentWorldId).UnlockDistance;

        // Example: MaxDistance 300 and UnlockDistance 1200 give a fill of 0.25 in the fill colour.
        // The next world's name is shown, or the label is hidden when there is no next world.
        if (gameData.CurrentWorld.MaxDistance < currentWorldUnlockDistance) {
            unlockProgress.fillAmount = (float)gameData.CurrentWorld.MaxDistance / (float)currentWorldUnlockDistance;
            unlockProgress.color = progressFillColor;
            var nextWorldData = ConfigData.Current.WorldsConfig.GetById(gameData.CurrentWorldId + 1);
            if (nextWorldData != null) {
                nextUnlockLocation.gameObject.SetActive(true);
                nextUnlockLocation.text = Loc.Get(nextWorldData.Name);
            }
            else {
                nextUnlockLocation.gameObject.SetActive(false);
            }
        }
        else {
            // Once the distance is reached, the bar is full and the label reads the last unlocked
            // world's name, plus " -> " and the next world's name when one exists.
            unlockProgress.fillAmount = 1f;
            unlockProgress.color = progressCompletedColor;
            //last available world
            var lastUnlockedWorldId = gameData.GetLastUnlockedWorldId();
            var lastWorld = ConfigData.Current.WorldsConfig.GetById(lastUnlockedWorldId);
            string worldNames = string.Empty;
            if (lastWorld != null) {
                worldNames += Loc.Get(lastWorld.Name);
            }
            lastWorld = ConfigData.Current.WorldsConfig.GetById(lastUnlockedWorldId +1);
            if (lastWorld != null) {
                worldNames += (" -> "+Loc.Get(lastWorld.Name));
            }
            nextUnlockLocation.gameObject.SetActive(true);
            nextUnlockLocation.text = worldNames;
        }
    }

    private void GameEvents_OnMiniGameClosed() {
        CheckFreePlayBadge();
    }

    private void CheckFreePlayBadge() {
        // LastMiniGamePlay is read as ticks. With a cooldown of 3600 and a last play two hours
        // ago, 7200 seconds have passed and the badge shows.
        var t = DateTime.UtcNow - new DateTime(gameData.LastMiniGamePlay);
        freePlayBadge.SetActive(t.TotalSeconds > GameSettings.Instance.FreePlayCooldown);
    }

    private void GearBoxCtrl_OnTooEarlyCall() {
        earlyLabel.SetActive(true);
        earlyLabel.transform.localScale = Vector3.zero;
        // Chained tweens: grow for 0.2 s, punch for 1 s, shrink for 0.2 s, then hide.
        earlyLabel.transform.DOScale(1f, 0.2f)
            .OnComplete(() => {
                earlyLabel.transform.DOPunchScale(Vector3.one * 0.25f, 1f, 5, 0.1f)
                    .OnComplete(() => {
                        earlyLabel.transform.DOScale(0f, 0.2f)
                            .OnComplete(() => {
                                earlyLabel.SetActive(false);
                            });
                    });
            });

        // The counter is checked before it is incremented, so the label shows on four calls
        // (counter 0 to 3). On the fourth, the handler detaches and GameData is told the hint is
        // no longer needed.
        if (tooEarlyCounter > 2) {
			player.GearBoxCtrl.OnTooEarlyCall -= GearBoxCtrl_OnTooEarlyCall;
			GameData.Instance.IsTooEarlyNeeded(false);
		} 

        tooEarlyCounter++;

    }


    private void GearBoxCtrl_OnLastCall() {
        var a = GameData.Instance.activeTutorialNeeded;

        if (a) {
            // A timeScale of 0 freezes time-based play while Update keeps running, so the tap
            // check there can resume it.
            Time.timeScale = 0f;
            tapFlashTutor.SetActive(true);
            waitingForTap = true;
            GameData.Instance.Save();
        }


    }

    void Update() {
        if (waitingForTap) {
            // Any key, mouse button or touch resumes normal speed and hides the tap prompt.
            if (Input.anyKeyDown || Input.touchCount > 0) {
                waitingForTap = false;
                Time.timeScale = 1f;
                tapFlashTutor.SetActive(false);
            }
        }
    }

    private void GearBoxCtrl_OnBooster(int level) {
        // Level 2 and above pops the perfect label, and level 0 shrinks and hides it if visible.
        // Level 1 leaves it as it is.
        if (level > 1) {
            perfectLabel.SetActive(true);

            perfectLabel.transform.localScale = Vector3.zero;

            perfectLabel.transform.DOScale(1f, 0.3f)
            .OnComplete(() => {
                perfectLabel.transform.DOPunchScale(Vector3.one * 0.25f, 2f, 5, 0.1f);
            });
        }
        if (level == 0 && perfectLabel.activeSelf) {
            perfectLabel.transform.DOScale(0f, 0.3f)
                .OnComplete(() => {
                    perfectLabel.SetActive(false);
                });
        }
    }

    private void GameEvents_OnTooSlow() {
        tooSlowNotify.SetActive(true);

        // The notice hides itself 4 seconds after each change into TooSlow.
        Observable.Timer(TimeSpan.FromSeconds(4))
            .Subscribe(_ => {
                tooSlowNotify.SetActive(false);
            });
    }

    Tweener showGearboxTweener;

    private void GearBoxCtrl_OnSwitchGear(bool a) {
        // If the opening scale tween is still running, it is completed first. The punch then
        // starts from full size instead of mixing with the grow animation.
        if (showGearboxTweener.IsPlaying()) {
            showGearboxTweener.Complete();
        }
        // scale whatever was left before punch
        gearBoxUI.transform.localScale = Vector3.one;
        gearBoxUI.transform.DOPunchScale(Vector3.one * 0.08f, 0.3f, 0, 0f);
    }

    void Awake() {
        // Awake runs before Start, so the pop-ups are hidden and Instance is set before the first
        // subscription fires.
        _instance = this;
        Init();
    }
    // Use this for initialization       
    void Init() {
        gearBoxUI.SetActive(false);

        tooSlowNotify.SetActive(false);
        perfectLabel.SetActive(false);
        earlyLabel.SetActive(false);

        tapFlashTutor.SetActive(false);
        waitingForTap = false;

    }

    public void ShowGearBoxUI() {
        gearBoxUI.SetActive(true);
        // Starts from zero scale, and the tweener is kept so a gear switch can complete it.
        gearBoxUI.transform.localScale = Vector3.zero;

        showGearboxTweener = gearBoxUI.transform.DOScale(1f, 0.5f)
            .SetEase(Ease.InElastic);
    }

    public void HideGearBoxUI(bool instant = false) {
        if (instant) {
            gearBoxUI.SetActive(false);
            gearBoxUI.transform.localScale = Vector3.zero;
            return;
        }

        gearBoxUI.transform.DOScale(0f, 0.5f)
            .SetEase(Ease.InElastic)
            .OnComplete(() => {
                gearBoxUI.SetActive(false);
        });
    }

    private void GearBoxCtrl_TutorCounter(bool a) {
        // Runs on the first finish after subscribing and then detaches, so the tutorial flag is
        // cleared once.
        GameData.Instance.activeTutorialNeeded = false;
        player.GearBoxCtrl.OnFinished -= GearBoxCtrl_TutorCounter;
    }

    private void GearBoxCtrl_OnFinished(bool a) {
        HideGearBoxUI();
    }

    public void ShowDailyRewardScreen() {
        // shownDaily keeps the daily screen from opening twice until HideDailyRewardScreen resets
        // it.
        if (shownDaily)
            return;

        UIManager.ShowUiElement("DailyReward", "MainScreen");
        shownDaily = true;
    }

    public void HideDailyRewardScreen() {
        UIManager.HideUiElement("DailyReward", "MainScreen");
        shownDaily = false;
    }

    public void ShowDeferredScreen() {
        if (hasDeferredScreen) {
            // The daily screen goes through ShowDailyRewardScreen so its shownDaily guard applies.
            // Any other name is passed to UIManager with the stored category.
            if (deferredScreen.Key == "DailyReward")
                ShowDailyRewardScreen();
            else
                UIManager.ShowUiElement(deferredScreen.Key, deferredScreen.Value);
            hasDeferredScreen = false;
        }
    }

    public void AddDeferredScreen(string screenName, string screenCategory) {
        hasDeferredScreen = true;
        // Only one screen is held, and a later call replaces the earlier one.
        deferredScreen = new KeyValuePair<string, string>(screenName, screenCategory);
    }

}
