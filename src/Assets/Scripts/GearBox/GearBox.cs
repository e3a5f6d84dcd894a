/*
 * Simulates timed gear shifting and produces a speed value along with events. Start puts the box
 * in Running with gear 1's settings. Update, called each frame with the time step, advances
 * gearTimer, fires OnLastCall when the timer crosses the last-call point, and computes a speed
 * capped at MaxSpeed. Calling SwitchGear inside the window before TimeToSwitch triggers
 * NitroBoost, which moves up a gear or finishes after boosterTime; tapping earlier shifts up with
 * no boost. If the timer reaches TimeToSwitch while Running, the box goes to Destroy. OnFinished
 * reports true for Destroy and false for Finish.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;

[Serializable]
public class GearBox
{
    public int TotalGears;

	public float TimeToSwitch = 5f;
	public float TimePower = 3f;

    public float SwitchTimeGood = 3f;
	public float SwitchTimePerfect = 0.2f;
	public float StartAcceleration = 0.5f;

    public float AccelerationGoodKoeff = 2f;
	public float AccelerationBadKoeff = 0.5f;
	public float AccelerationSpeed = 1f;

    public float MaxSpeed = 15f;
	public float StartSpeed = 5f;
	public float LastCallNormTime = 0.5f;
	public float boosterTime = 4;
	public float boostPercentage = 1;
	public float SloowSpeedThreshold = 10;
	public float TooSlowSpeed = 15;
	public float NextGearTimer = 0.5f;
	public float decelerationSpeed = 0.6f;

	public bool CheatAutoSwitch = false;


	protected float currentSpeed;
    protected float gearTimer;

    protected float acceleration;
    protected float targetAcceleration;
    protected State state = State.Standby;
    /// <summary>
    /// The good window is SwitchTimeGood seconds long and ends at TimeToSwitch.
    /// </summary>
    public float SwitchTimeWindowTotal { get { return SwitchTimeGood; } }

    public void Update(float deltaTime)
    {
        if (state == State.NitroBoost)
        {
            // During a boost the timer is being tweened, so speed follows it and the deadline
            // checks below are skipped.
            currentSpeed = StartSpeed + lastGearShiftSpeed + StartAcceleration * GearTimerNormalized + extraBoost;
		    if (currentSpeed > MaxSpeed)
			    currentSpeed = MaxSpeed;
            return;
        }

        if (state != State.Running)
            return;

	    if(CurrentGear <= TotalGears)
	    {
		    // The last-call point is the start of the perfect window. With TimeToSwitch 5,
		    // SwitchTimeGood 3 and SwitchTimePerfect 0.2 it is 5 - 0.6 = 4.4.
		    float lastCallTime = TimeToSwitch - SwitchTimeWindowTotal * SwitchTimePerfect;
		    // Comparing the timer before and after the increment means OnLastCall fires only on
		    // the frame that crosses the point.
		    bool beforeLastCall = gearTimer < lastCallTime;
		    gearTimer += deltaTime;

			if (CurrentGear <= TotalGears && beforeLastCall && gearTimer >= lastCallTime)
		    {
			    OnLastCall();
		    }
	    }

	    if (0 < extraBoost)
	    {
			// The boost decays toward zero using Time.deltaTime rather than the deltaTime
			// argument.
			extraBoost = Mathf.Lerp(extraBoost, 0, decelerationSpeed * Time.deltaTime);
	    }
	    // Example: StartSpeed 5, lastGearShiftSpeed 8, StartAcceleration 0.5 and half the time
	    // elapsed with TimePower 3 give 5 + 8 + 0.5 * 0.125 = 13.0625, plus extraBoost.
	    currentSpeed = StartSpeed + lastGearShiftSpeed + StartAcceleration * GearTimerNormalized + extraBoost;

	    if (currentSpeed > MaxSpeed)
		    currentSpeed = MaxSpeed;

	    // With this debug option on, the box shifts at the deadline instead of failing; a timer
	    // equal to TimeToSwitch falls inside the window, so the shift is a boost.
	    if (CheatAutoSwitch && gearTimer >= TimeToSwitch && CurrentGear <= TotalGears)
	    {
		    gearTimer = TimeToSwitch;
		    SwitchGear();
		    return;
	    }

	    // Letting the timer run out is a failure: the timer is clamped and the box goes to
	    // Destroy.
	    if (gearTimer >= TimeToSwitch)
	    {
		    gearTimer = TimeToSwitch;
		    SetState(State.Destroy);
	    }
    }

    #region Commands
    public void Start()
    {
        SetState(State.Running);
    }

    public void Stop()
    {
        SetState(State.Standby);
    }
	
	private float lastGearShiftSpeed;
	private float extraBoost;
	private bool perfectSwitch;

	private bool isTapAllowed = true;

	public void SwitchGear()
    {
	    // Taps are blocked from the start of a boost until ApplyGearConfig runs for the next gear.
	    if (!isTapAllowed)
	    {
		    return;
	    }

        // With TimeToSwitch 5 and SwitchTimeGood 3, a timer from 2 to 5 counts as a good switch,
        // and from 4.4 on counts as perfect when SwitchTimePerfect is 0.2.
        if (gearTimer >= TimeToSwitch - SwitchTimeWindowTotal && gearTimer <= TimeToSwitch && CurrentGear <= TotalGears)
	    {
		    perfectSwitch = gearTimer >= TimeToSwitch - SwitchTimeWindowTotal * SwitchTimePerfect;
			lastGearShiftSpeed = currentSpeed;
		    SetState (State.NitroBoost);
	    }
	    else
	    {
		    // An early tap on the last gear ends the run based on speed. On lower gears it shifts
		    // up with no boost and restarts the timer at NextGearTimer.
		    if (CurrentGear == TotalGears)
		    {
			    TransitToFinish();
		    }
			if (CurrentGear >= TotalGears)
			{
				return;
			}

		    CurrentGear++;
			lastGearShiftSpeed = currentSpeed;
		    ApplyGearConfig();
		    gearTimer = NextGearTimer;
            OnSwitchGear(false);
		    OnTooEarlyCall?.Invoke();
		}
    }
	#endregion

	#region Public

	public int CurrentGear { get; private set; }

	public State CurrentState
	{
		get { return state; }
	}

	public float CurrentSpeed
	{
		get { return currentSpeed; }
	}

	public float GearTimerNormalized
	{
		// The timer fraction is raised to TimePower, so with TimePower above 1 speed rises slowly
		// at first and steeply near the deadline; for example 0.5^3 = 0.125.
		get { return Mathf.Pow(gearTimer / TimeToSwitch, TimePower); }
	}

	public bool IsLastGear
	{
		get { return CurrentGear == TotalGears; }
	}
	#endregion
	#region Events
	public delegate void GenericBoolEvent(bool a);

	public delegate void GenericEvent();

	/// <summary>
	/// These events start with empty handlers, so they can be raised without null checks.
	/// </summary>
	public event GenericBoolEvent OnFinished = a => { };

	public event GenericBoolEvent OnSwitchGear = a => { };

	public event GenericEvent OnLastCall = () => { };

	public event GenericEvent OnTooEarlyCall = () => { };

	public delegate void SwitchGearEvent(bool boost, bool final);

	public delegate void GenericIntEvent(int level);

	/// <summary>
	/// Raised with 2 for a perfect switch, 1 for a good one and 0 when the boost ends.
	/// </summary>
	public event GenericIntEvent OnBooster;
	#endregion

	private void ApplyGearConfig()
    {
	    gameData = GameData.Instance;
        var data = ConfigData.Current.GearsConfig.GearsConfigList;

		// Settings are looked up by gear number; if no entry matches, an error is logged and every
		// setting keeps its previous value.
		var currentConfig = data.Find(a => a.Gear == CurrentGear);

		if(currentConfig == null)
		{
			Debug.LogError("Unable to found gear config for the current Gear = " + CurrentGear);
			return;
		}

		TimeToSwitch = currentConfig.TotalTime;
		TimePower = currentConfig.TimePower;
		SwitchTimeGood = currentConfig.GoodTime;
		SwitchTimePerfect = currentConfig.PerfectTime;
		TotalGears = gameData.CurrentWorld.car.GearsLevel;

	    boosterTime = currentConfig.NitroTime;
	    StartAcceleration = gameData.CurrentWorld.car.GetCurrentEngineAcc();
	    MaxSpeed = gameData.CurrentWorld.car.GetCurrentSpeed();
	    boostPercentage = gameData.CurrentWorld.car.GetCurrentNitro() ;
	    // Inverts the timer curve so the next gear starts at StartAmount on it. With StartAmount
	    // 0.125, TimePower 3 and TotalTime 5 this gives 0.5 * 5 = 2.5 seconds, where
	    // GearTimerNormalized returns 0.125.
	    NextGearTimer = Mathf.Pow(currentConfig.StartAmount, 1 / TimePower) * currentConfig.TotalTime;
	    isTapAllowed = true;
    }

	private void SetState(State newState)
	{
		if (state == newState)
			return;

		if (Debug.isDebugBuild)
		{
			Debug.Log($"[GearBox] State changed: {newState}");
		}

		switch (newState)
		{
			case State.Standby:
				currentSpeed = 0;
				break;
			case State.Running:
				acceleration = StartAcceleration;
				currentSpeed = StartSpeed;
				CurrentGear = 1;
				gearTimer = 0;

				lastGearShiftSpeed = 0;
				extraBoost = 0;
				
				ApplyGearConfig();
				break;
			case State.TooSlow:
				// TooSlow turns into Destroy after 3 seconds.
				Observable.Timer(TimeSpan.FromSeconds(3))
					.Subscribe(a =>
					{
						SetState(State.Destroy);
					});
				break;
			case State.Finish:
				OnFinished(false);
				break;
			case State.Destroy:
				OnFinished(true);
				break;
			case State.NitroBoost:
				isTapAllowed = false;
				extraBoost = boostPercentage;
				OnSwitchGear(true);
				// Listeners get the level before the perfect multiplier is applied; a perfect
				// switch makes the boost five times boostPercentage.
				OnBooster(perfectSwitch ? 2 : 1);

				if (perfectSwitch)
				{
					extraBoost *= 5;
					perfectSwitch = false;
				}

				// After boosterTime the box moves up a gear and sets state directly to Running,
				// which skips SetState's Running reset. If this was the last gear, it finishes
				// instead.
				Observable.Timer(TimeSpan.FromSeconds(boosterTime))
					.Subscribe(ta =>
					{
						OnBooster(0);
						if (CurrentGear < TotalGears)
						{
							CurrentGear++;
							ApplyGearConfig();
							gearTimer = NextGearTimer;
							state = State.Running;
							OnSwitchGear(false);
						}
						else
						{
							TransitToFinish();
						}
					});

				// Over the same time, gearTimer is tweened to NextGearTimer, so the speed curve in
				// the NitroBoost branch of Update eases toward it.
				DOTween.To(() => gearTimer, x => gearTimer = x, NextGearTimer, boosterTime);

				break;
		}

		// The state is assigned after the entry actions, so during them CurrentState still reports
		// the old state.
		state = newState;
	}

	private GameData gameData;
	
	private void TransitToFinish()
	{
		// Finishing at or below TooSlowSpeed counts as too slow and leads to Destroy after the
		// delay.
		if (CurrentSpeed <= TooSlowSpeed)
		{
			SetState(State.TooSlow);
		}
		else
		{
			SetState(State.Finish);
		}
	}

	public enum State
	{
		Undefined,
		Standby,
		Running,
		NitroBoost,
		Destroy,
		TooSlow,
		Finish,
	}

	private void CheckForSlowLastGear()
    {
	}
}
