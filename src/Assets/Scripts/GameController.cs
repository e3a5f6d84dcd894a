/*
 * Runs the game's state machine (main menu, tutorial, playing, game over) and connects the player
 * car, input, world building and UI to it. A car arrives through a UniRx subscription. Setting it
 * up hooks its events and moves to the main menu. During play, taps go to the car. When the car
 * finishes its final gear, a trampoline is placed ahead of it and two z thresholds are computed,
 * which Update uses to move the car through its jump states. When the car is destroyed or
 * finishes, a coroutine leads to GameOver, and collecting the reward returns to the main menu.
 */
using System;
using System.Collections;
using DG.Tweening;
using UniRx;
using UnityEngine;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake with no duplicate check, so the most recently awakened controller is the
	/// one returned.
	/// </summary>
	public static GameController Instance;
	[SerializeField] private GameObject trampolinePrefab;
	[SerializeField] private GameUI gameUI;
	[SerializeField] private WorldMakerAdv worldMaker;
	[SerializeField] private CheckpointMaker chkPtMaker;
	[SerializeField] private RewardPopupUI rewardPopupUI;
	
	private InputManager inputManager;
	
	[SerializeField] private GameObject trampolineObj;
	
	[SerializeField] private CameraControl cameraCtrl;
	
	[SerializeField] private Transform rampRefStartPoint;
	[SerializeField] private Transform rampRefFinishPoint;
	
 	[HideInInspector]
	public float DistanceWaitForStop;
	[HideInInspector]
	public float DistancePrepareForJump;

	/// <summary>
	/// Distance ahead of the car, along forwardVector, at which the trampoline is placed.
	/// </summary>
	[SerializeField] private float trampolineAhead = 50f;
	[SerializeField] private Vector3 forwardVector = new Vector3(0, 0, 1);
	[SerializeField] private float endOfRampOffset = 5f;
	[SerializeField] private float beforeRampOffset = 2f;
	
	private GameData gameData;
	[HideInInspector] public PlayerCar player;
	[HideInInspector] public PlayerCarEffects carEffects;

	public enum State
	{
		Undefined,
		Initializing,
		MainMenu,
		WaitForStart,
		Tutorial,
		Playing,
		GameOver
	}

	/// <summary>
	/// Set when entering GameOver and read on the next entry to MainMenu, where it chooses the map
	/// screen over the start screen.
	/// </summary>
	protected bool IsRecentlyUnlockedWorld;
	
	
	State currentState;
	public State CurrentState
	{
		get { return currentState; }
	}

	private void Awake()
	{
		Instance = this;

		Analytic.Init();
	
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = 600;
	
		if (Debug.isDebugBuild || Application.isEditor)
			SRDebug.Init();

		SetState(State.Undefined);
	}

	/// <summary>
	/// Taps are ignored in every state except Playing.
	/// </summary>
	private void InputManager_OnTap()
	{
		switch (currentState)
		{
			case State.Playing:
				player.TapControl();
				break;

		}
	}

	// Use this for initialization
	private void Start()
	{
		inputManager = InputManager.Instance;
		gameData = GameData.Instance;

		// Null cars are skipped. AddTo ends the subscription when this GameObject is destroyed.
		PlayerProxy.Instance.CurrentPlayer.Subscribe(a =>
		{
			if (a != null)
			{
				SetupPlayerCar(a);
			}
		}).AddTo(gameObject);

		inputManager.OnTap += InputManager_OnTap;

		rewardPopupUI.OnRewardCollected += RewardPopupUI_OnRewardCollected;
	}

	private void OnDestroy()
	{
		rewardPopupUI.OnRewardCollected -= RewardPopupUI_OnRewardCollected;
		inputManager.OnTap -= InputManager_OnTap;
	}

	/// <summary>
	/// Unhooks the previous car first, so its events can no longer reach this controller or fire
	/// alongside the new car's events.
	/// </summary>
	private void SetupPlayerCar(PlayerCar newPlayerCar)
	{
		if (player != null)
		{
			player.OnCarDestroyed -= Player_OnCarDestroyed;
			player.OnCarFinished -= Player_OnCarFinished;
			player.OnFinishFinalGear -= PlaceTrampoline;
			
		}

		player = newPlayerCar;
		carEffects = player.GetComponent<PlayerCarEffects>();
		player.OnCarDestroyed += Player_OnCarDestroyed;
		player.OnCarFinished += Player_OnCarFinished;
		player.OnFinishFinalGear += PlaceTrampoline;

		// JumpVector is the ramp's reference offset with x zeroed. For example, a start at (1,0,0)
		// and a finish at (3,5,20) give (0,5,20), so the jump stays in the y-z plane.
		Vector3 diff = rampRefFinishPoint.position - rampRefStartPoint.position;
		diff.x = 0;
		player.JumpVector = diff;

		// If the state is already MainMenu, SetState returns early, so swapping cars in the menu
		// does not rebuild the world.
		SetState(State.MainMenu);
	}

	private void RewardPopupUI_OnRewardCollected(bool doubleClaimed)
	{
		SetState(State.MainMenu);

		LocalNotificationsManager.RegisterForLocalPush();
	}

	private void Player_OnCarFinished()
	{
		DestroyAndFinishRace();
	}

	private void Player_OnCarDestroyed()
	{
		DestroyAndFinishRace();
	}

	void DestroyAndFinishRace()
	{
		StartCoroutine(DestroyCarSequence()) ;
	}

	/// <summary>
	/// Time.timeScale is set back to 1 first. WaitForSeconds uses scaled time, so the two-second
	/// pause before GameOver runs at normal speed.
	/// </summary>
	IEnumerator DestroyCarSequence()
	{
		if (GameSettings.Instance.ForceIncreasedTimescale)
			Time.timeScale = 1f;

		yield return carEffects.DestroyCarEffect();
		// The record display takes the distance truncated to an int, while the GameEvents record
		// gets the raw float.
		chkPtMaker.ShowNewRecord((int)player.Distance);
		GameEvents.SetRecord(player.Distance);
		yield return new WaitForSeconds(2);
		
		SetState(State.GameOver);
	}

	/// <summary>
	/// Example with the default forward vector and offsets: a car at z=120 puts the trampoline at
	/// z=170. The stop threshold becomes 175 and the prepare threshold 168. The car's x is kept and
	/// y is forced to 0.
	/// </summary>
	private void PlaceTrampoline()
	{
		// do not take y value
		Vector3 startPoint = player.transform.position + forwardVector * trampolineAhead;
		startPoint.y = 0;

		DistanceWaitForStop = startPoint.z + endOfRampOffset;
		DistancePrepareForJump = startPoint.z - beforeRampOffset;
		
		Debug.DrawLine(startPoint, startPoint + Vector3.up * 100, Color.red, 100);
		
		var trampos = GetTrampoline();
		// Spawned 100 units further along world forward, then tweened back to the start point over
		// 0.2 seconds with DOTween.
		trampos.transform.position = startPoint + Vector3.forward * 100;
		
		trampos.transform.DOMove(startPoint, 0.2f);
		trampos.SetActive(true);
	}
	
	/// <summary>
	/// Instantiates the trampoline once and reuses it for every race. RemoveTrampoline only
	/// deactivates it.
	/// </summary>
	GameObject GetTrampoline()
	{
		if (trampolineObj == null)
		{
			trampolineObj = Instantiate(trampolinePrefab, Vector3.zero, Quaternion.identity);
		}

		return trampolineObj;
	}

	void RemoveTrampoline()
	{
		if (trampolineObj != null)
		{
			trampolineObj.SetActive(false);
		}
	}

	/// <summary>
	/// Returns early when the state is unchanged. currentState is assigned only after the switch,
	/// so handlers still see the old state. When Tutorial forwards to Playing, the inner call
	/// records Playing and the outer call returns before overwriting it.
	/// </summary>
	public void SetState(State newState)
	{
		if (currentState == newState)
			return;

		switch (newState)
		{
			case State.MainMenu:
				RemoveTrampoline();
				if(IsRecentlyUnlockedWorld)
				{
					gameUI.ShowMapScreen(true);
				}
				else
				{
					gameUI.ShowStartScreen();
				}

				// Resets the destroyed-car effect and the car position before the world is
				// rebuilt, then forces a garbage collection while the menu is shown.
				carEffects.ResetDestroyedCar();
				player.ResetCarPosition();
				
				gameUI.HideGearBoxUI(true);
				worldMaker.ClearAndBuild();
				cameraCtrl.SwitchToIdle();
				gameUI.ShowDeferredScreen();
				GC.Collect();
				break;
			case State.Tutorial:
				DoozyUI.UIManager.HideUiElement("StartScreen", "MainScreen");

				// When no tutorial is needed, the Tutorial state is skipped entirely and play
				// starts directly.
				if (!GameData.Instance.tutorialIsNeeded)
				{
					SetState(State.Playing);
					return;
				}
				
				DoozyUI.UIManager.ShowUiElement("Tutorial", "MainScreen");
				break;
			case State.Playing:
				cameraCtrl.SwitchToNormal();
				chkPtMaker.RefreshForCurrentWorld();
				carEffects.ResetDestroyedCar();
				player.SetState(PlayerCar.State.Running);
				gameUI.ShowGearBoxUI();
				worldMaker.ClearAndBuild();
				Analytic.StartRace();
				break;

			case State.GameOver:
				// GameData.SetDistance returns true only when this race added the next world.
				// Analytics then receives that new world's id.
				IsRecentlyUnlockedWorld = gameData.SetDistance((int)player.Distance);
				if (IsRecentlyUnlockedWorld)
				{
					Analytic.UnlockedWorld(gameData.CurrentWorldId + 1);
				}
				
				// The reward is priced from the race distance by the config, and it is kept as the
				// best reward if it beats the stored one.
				int reward = ConfigData.Current.DistancePrice.GetPrice(player.Distance, 1);
				gameData.UpdateMaxReward(reward);

				RemoveTrampoline();
				gameUI.HideGearBoxUI(false);
				rewardPopupUI.ShowReward(reward, (int)player.Distance);
				Analytic.FinishRace((int)player.Distance);
				break;
		}

		currentState = newState;
	}

	/// <summary>
	/// The stop check runs before the prepare check. If a car crosses both thresholds in one frame
	/// while waiting to jump, stopping takes priority.
	/// </summary>
	private void Update()
	{
		if (player == null)
			return;

		if (currentState == State.Playing)
		{
			if (player.transform.position.z >= DistanceWaitForStop)
			{
				if (player.CurrentState == PlayerCar.State.WaitForJump || 
				    player.CurrentState == PlayerCar.State.PrepareForJump)
				{
					player.SetState(PlayerCar.State.WaitForStop);
				}
			}

			if (player.transform.position.z >= DistancePrepareForJump)
			{
				if (player.CurrentState == PlayerCar.State.WaitForJump)
				{
					player.SetState(PlayerCar.State.PrepareForJump);
				}
			}
		}
	}

	/// <summary>
	/// Always goes through Tutorial, which forwards straight to Playing when the tutorial has
	/// already been completed.
	/// </summary>
	public void ButtonStart()
	{
		SetState(State.Tutorial);
	}
}
