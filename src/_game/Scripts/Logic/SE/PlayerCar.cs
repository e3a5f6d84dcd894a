/*
 * Drives the player's Bullet rigid body through a run state machine and tells listeners when the
 * car crashes or finishes. A tap moves Ready to Running, and later taps switch gears. Entering a
 * ramp or the "TriggerEdge" trigger moves the car to PrepareForJump, and leaving the ramp moves it
 * to WaitForStop, which ends in Finished once the car settles or falls away. The GearBox is ticked
 * from Update and supplies the speed, and its finish event chooses Crash or WaitForJump. Each
 * frame, PhysicsCarUpdate shapes velocity for the current state, then Update checks the stop
 * conditions and eases Time.timeScale by height.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using System;
using BulletUnity;
using BulletSharp;
using DG.Tweening;

public class PlayerCar : MonoBehaviour
{
	public GearBox gearBox;
	public event Action<bool> OnBoosterEnabled;
	public event Action OnCarDestroyed;
	public event Action OnFinishFinalGear;
	public event Action OnCarFinished;

	[SerializeField]
	private Vector3 forwardVector = new Vector3 (0f, 0f, 1f);
	[SerializeField]
	private float maxTopHeight = 200f;
	[SerializeField]
	private Vector3 initialPosition = new Vector3 (0f, 1.75f, 0f);
	[SerializeField]
    private float LimitAngularVelocity = 6f;
	[SerializeField]
	private float timeChangeSpeed = 0.5f;
	[SerializeField]
	private float stabilizationSpeed = 1f;

	public enum State {
		Ready, 
		Running, 
		PrepareForJump, 
		Crash, 
		WaitForJump, 
		WaitForStop,
		Finished,
	}

	public GearBox GearBoxCtrl{ get{ return gearBox; } }
	public float Distance{ get { return distance; } }
	public BulletUnity.BRigidBody Body{ get { return body; } }
	public State CurrentState { get { return state; } }

	[SerializeField]
	private BulletUnity.BRigidBody body;
	protected float distance;
	/// <summary>
	/// In PrepareForJump the direction gives the launch velocity, and its length also sets how fast
	/// the car turns toward it.
	/// </summary>
	public Vector3 JumpVector = Vector3.forward;

	private bool doStabilizePosition = false;
	private bool needStabilizePosition = false;

	protected State state;

	private Transform tr;
	/// <summary>
	/// Assigned in Awake, so the most recently awakened car is the one returned.
	/// </summary>
	private static PlayerCar _instance;

	public static PlayerCar Instance {
		get { return _instance; }
	}

	private void Awake()
	{
		// Empty delegates let the events be raised without null checks, even when nothing has
		// subscribed.
		OnBoosterEnabled = delegate {};
		OnCarDestroyed = delegate {};
		OnCarFinished = delegate {};
		OnFinishFinalGear = delegate {};
		tr = GetComponent<Transform>();
		gearBox.ObserveEveryValueChanged(a=>a.GearTimerNormalized).Subscribe(OnGearTimerChange);

		gearBox.OnFinished += OnGearBoxFinished;
		gearBox.OnSwitchGear += OnGearBoxSwitch;

		_instance = this;
	}

	private void OnDestroy()
	{
		gearBox.OnFinished -= OnGearBoxFinished;
		gearBox.OnSwitchGear -= OnGearBoxSwitch;
	}

	void Start () 
	{
	}

	/// <summary>
	/// The gear box reports either destruction, which leads to Crash, or a normal end of its last
	/// gear, which leads to WaitForJump.
	/// </summary>
	private void OnGearBoxFinished(bool isDestroyed)
	{
		if(isDestroyed)
		{
			gearBox.Stop ();
			OnCarDestroyed ();
			SetState(State.Crash);
		}
		else
		{
			OnFinishFinalGear();
			SetState(State.WaitForJump);
		}
	}

	private void OnGearBoxSwitch(bool withBoost)
	{
		Analytic.SwitchWithNitro(withBoost);
	}

	private void OnGearTimerChange(float normTime)
	{
	}

	void PerformStabilize()
	{
		// position
		if (body.transform.position.y > 30)
		{
			needStabilizePosition = true;
		}
		if (needStabilizePosition && !doStabilizePosition) 
		{
			if (body.transform.position.y < 20) 
			{
				doStabilizePosition = true;
			}
		}

		if (doStabilizePosition) 
		{
			if (body.transform.position.y > 3f) 
			{
				Vector3 avel = Vector3.Lerp (body.angularVelocity, Vector3.zero, stabilizationSpeed * Time.deltaTime);
				body.angularVelocity = avel;

				Quaternion targetRot = Quaternion.Lerp (body.transform.rotation, Quaternion.identity, stabilizationSpeed * Time.deltaTime);

                body.SetPositionAndRotation(this.transform.position + (body.velocity * Time.deltaTime), targetRot);
            }
        }

		// stop
		if (doStabilizePosition) 
		{
			if (body.transform.position.y < 3f) 
			{
				doStabilizePosition = false;
				needStabilizePosition = false;
			}
		}
	}

	void Update () 
	{		
		// The gear box is advanced before physics so that PhysicsCarUpdate reads this frame's
		// CurrentSpeed.
		gearBox.Update(Time.deltaTime);
		PhysicsCarUpdate();

		switch (state) {
        case State.WaitForStop:
                // WaitForStop ends when the car is slow (under 2) and near the ground (y under 3),
                // or when it has dropped below y -10, or when it is moving backwards along z.
                if ((body.velocity.magnitude < 2f && body.transform.position.y < 3f)
                || body.transform.position.y < -10f
				|| body.velocity.z < -0.1f
			)
        {
                    SetState(State.Finished);
                }
                break;
        }

        if (state == State.Running
		    || state == State.WaitForJump
		    || state == State.WaitForStop
		    || state == State.PrepareForJump
		) {
			// Distance is the raw world z position, and Running resets it to 0 together with the
			// car position.
			distance = transform.position.z;

			// At y 200 or higher, timeScale drifts toward HighSkyTimeSpeed. Lower down, unless it
			// is forced, it eases back toward 1. For example, with timeScale 2, rate 0.5 and
			// smoothDeltaTime 0.02, the lerp factor is 0.01, giving 1.99.
			if (body.transform.position.y >= 200) {
				Time.timeScale = Mathf.Lerp(Time.timeScale, GameSettings.Instance.HighSkyTimeSpeed, timeChangeSpeed * Time.smoothDeltaTime);
			} else if (!GameSettings.Instance.ForceIncreasedTimescale){
					if (Time.timeScale > 1.01f) {
						Time.timeScale = Mathf.Lerp (Time.timeScale, 1f, timeChangeSpeed * Time.smoothDeltaTime);
					} else if (Time.timeScale > 0f) {
						Time.timeScale = 1;
					}
			}
		}
	}

	void PhysicsCarUpdate()
	{
        // Linear velocity is replaced outright in these states, so the gear box alone decides
        // speed and direction.
        if (state == State.Running
                || state == State.WaitForJump)
        {
            body.velocity = forwardVector * gearBox.CurrentSpeed;
		}

		if (state == State.PrepareForJump) {
			// The launch velocity is JumpVector at gear speed, with x zeroed and z forced
			// positive. For example, JumpVector (0,1,1) at speed 50 gives about (0, 35.4, 35.4).
			Vector3 vel = JumpVector.normalized;
			vel *= gearBox.CurrentSpeed;
			vel.x = 0f;
			vel.z = Mathf.Abs (vel.z);
			body.velocity = vel;

			Quaternion targetDir = Quaternion.LookRotation(JumpVector);
			// The lerp factor is |JumpVector|·dt, so a longer JumpVector turns faster. Position is
			// stepped by hand, so rotation and movement are set together.
			Quaternion targetRot = Quaternion.Lerp(body.transform.rotation, targetDir, JumpVector.magnitude * Time.deltaTime);

            body.SetPositionAndRotation(body.transform.position + body.velocity * Time.deltaTime, targetRot);
		}

		if (transform.position.y >= maxTopHeight) {
			body.AddForce(Vector3.down * GameSettings.Instance.ForceToDown);
		}

		// Clamps the speed to 1000 while keeping its direction.
		if (body.velocity.magnitude > 1000) {
			body.velocity = body.velocity.normalized * 1000f;
		}
		if (body.angularVelocity.magnitude > LimitAngularVelocity) {
			body.angularVelocity = body.angularVelocity.normalized * LimitAngularVelocity;
		}
	}

	void DoRunning()
	{
	}

	public void TapControl()
	{
		// Only Ready and Running react to taps, and taps in every other state are ignored.
		switch(state)
		{
			case State.Ready:
				SetState (State.Running);
				break;

			case State.Running:
				gearBox.SwitchGear ();
				break;
		}
	}

	public void LockPositionRotation()
	{
        // Only z translation is allowed and no rotation, so while running the car stays on its
        // straight track.
        body.linearFactor = new Vector3(0f, 0f, 1f);
        body.angularFactor = Vector3.zero;
    }

	public void UnlockPositionRotation()
	{
        // For the jump, up and forward movement are freed, along with rotation about x and z.
        body.linearFactor = new Vector3(0f, 1f, 1f);
        body.angularFactor = new Vector3(1f, 0f, 1f);
    }

	public void SetState(State newState)
	{
		// Repeated requests for the current state return here, so entry actions run once per
		// change.
		if (newState == state) return;
		if (Debug.isDebugBuild) {
			Debug.Log ("[PlayerCar] SetState: " + newState + " pPos:" + transform.position);
		}

		Debug.DrawLine (transform.position, transform.position + Vector3.up * 100, Color.cyan, 100);
		switch (newState) {
		// Entering Running restarts the run: it zeroes distance, resets the pose, wakes the
		// physics body, starts the gear box, locks motion and refreshes the height ceiling.
		case State.Running:
			distance = 0;
			ResetCarPosition ();
            body.RigidBody.Activate (true);
            gearBox.Start();
			LockPositionRotation();
			doStabilizePosition = false;
			needStabilizePosition = false;
			maxTopHeight = GameSettings.Instance.MaximumHeight;
			break;

		case State.PrepareForJump:
			UnlockPositionRotation();
			break;

		case State.Crash:
			// Crash and Finished both freeze the body by zeroing velocities and forces before
			// stopping the gear box.
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
			body.RigidBody.ClearForces();
			body.RigidBody.UpdateDeactivation(0.1f);
			gearBox.Stop ();
			break;

		case State.Finished:
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
			body.RigidBody.ClearForces();
			body.RigidBody.UpdateDeactivation(0.1f);
			OnCarFinished ();
			gearBox.Stop ();
			break;

		case State.WaitForJump:
			break;

		case State.WaitForStop:
			// Leaving the ramp adds a tumble sized by speed about z or x, picked 50/50. It is
			// blended from the current spin with factor speed·0.1·dt. At speed 100 the target is 4
			// rad/s, with a factor of about 0.17 at 60 fps.
			Vector3 currentImpulse = body.angularVelocity;

			Vector3 impulseBySpeed = new Vector3 (0f, 0f, body.velocity.magnitude * 0.04f);
			if (UnityEngine.Random.Range(0, 100) < 50) {
				impulseBySpeed = new Vector3 (body.velocity.magnitude * 0.04f, 0f, 0f);
			}
			impulseBySpeed = Vector3.Lerp (currentImpulse, impulseBySpeed, body.velocity.magnitude * 0.1f * Time.deltaTime);
	            body.angularVelocity = impulseBySpeed;

	            break;
		}
		// The new state is stored after the entry actions, so code run inside them still sees the
		// old CurrentState.
		state = newState;
	}

	public void ResetCarPosition()
	{
        // Puts the body back at initialPosition with identity rotation and clears all motion and
        // forces.
        body.SetPositionAndRotation(initialPosition, Quaternion.identity);
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.RigidBody.ClearForces();
	}

	private void OnTriggerEnter(Collider t)
	{
		// Triggers are matched by GameObject name, and only "TriggerEdge" starts the jump.
		switch (t.name) {
        case "TriggerEdge":
            SetState(State.PrepareForJump);
            break;
		}
	}

	public void OnEnterRamp()
	{
		SetState(State.PrepareForJump);
	}

	public void OnLeaveRamp()
	{
		SetState(State.WaitForStop);
	}
}
