/*
 * Drives a pursuing car as a state machine driven by the current player's state and by gear-box
 * boosts. LateUpdate sets the body's velocity every frame from two values. One is a sideways
 * speed, _dir, which a coroutine flips at limitMinX and limitMaxX. The other is a forward speed,
 * curSpeed, which matches the player in Chase and is scaled while a boost runs. When the player
 * starts waiting to stop, the follower is steered toward the player, then exploded and returned to
 * its start point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BulletUnity;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

public class FollowerCar : MonoBehaviour
{
	private Vector3 initialPosition;

	[SerializeField]
	private BRigidBody body;

	private static FollowerCar _instance;

	[SerializeField]
	private ParticleSystem explodeParticles;

	[SerializeField]
	private ParticleSystem fireParticles;

	[SerializeField]
	private ParticleSystem damageParticles;

	[SerializeField]
	private GameObject mainBodyPart;

	[SerializeField]
	private Transform rootView;

	[SerializeField]
	private List<BBoxShape> colliders;

	[Header("Move settings")]
	[SerializeField]
	private float _speedUpPower = 2f;

	[SerializeField]
	private float _speedDownPower = 2f;

	/// <summary>
	/// Size of the sideways speed; ChangeDirCor only ever applies it as plus or minus.
	/// </summary>
	[SerializeField]
	[Range(0, 10)]
	private float dir = 0.25f;

	[SerializeField]
	private float limitMinX = -4.75f;

	[SerializeField]
	private float limitMaxX = 4.75f;

	[SerializeField]
	private float laneAngleRotate = 45f;

	private float turnPower;
	private Coroutine changeDirCor;

	/// <summary>
	/// Current sideways velocity applied in LateUpdate.
	/// </summary>
	private float _dir;

	private int _boostLevel;

	public enum State
	{
		Undefined,
		Idle,
		Chase,
		ZigZag,
		EvadeTrampoline,
		AdjustForDestroy,
		Destroy,
		Break,
		Run,
		FullStop,
	}

	private State currentState;

	public static FollowerCar Instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}

	private PlayerCar player;
	private float curSpeed;

	void Start()
	{
		// The start position is captured once; ResetCar and DestroyCarEffect return the car here.
		initialPosition = transform.position;
		PlayerProxy.Instance.CurrentPlayer.Subscribe(a => { SetupPlayerCar(a); });

		GameController.Instance
			.ObserveEveryValueChanged(a => a.CurrentState)
			.Subscribe(a =>
			{
				if (a == GameController.State.MainMenu)
				{
					SetState(State.Idle);
				}
			});
	}

	void LateUpdate()
	{
		switch (currentState)
		{
			case State.Chase:
				// Copies the player's speed each frame so the follower keeps pace.
				curSpeed = player.GearBoxCtrl.CurrentSpeed;
				break;
			case State.Run:
				// The speed set on entering Run is held until the gap to the player is under 15
				// units, then the car goes back to matching speed in Chase.
				if (player.transform.position.z - transform.position.z < 15)
				{
					SetState(State.Chase);
				}
				break;

				case State.Break:
				break;
		}

		// Vertical velocity is forced to zero every frame.
		body.velocity = new Vector3(_dir, 0, curSpeed);
	}

	void Update()
	{
		switch (currentState)
		{
			case State.AdjustForDestroy:
				// Z eases toward a point ahead of the player that grows with the player's height:
				// at y 65 the target is 50 units ahead, and from y 130 up it is 100 ahead. X
				// follows at a slower rate.
				float newZ = Mathf.Lerp(transform.position.z, player.transform.position.z + 100 * Mathf.Clamp01(player.transform.position.y / 130), 6 * Time.deltaTime);
				Vector3 newPosition = transform.position;
				newPosition.z = newZ;
				newPosition.x = Mathf.Lerp(transform.position.x, player.transform.position.x, Time.deltaTime);

				Quaternion newRotation = Quaternion.Euler(0, turnPower * laneAngleRotate, 0);

				body.SetPositionAndRotation(newPosition, newRotation);
				// Once the player drops below height 6, the follower is destroyed.
				if(player.transform.position.y < 6)
				{
					SetState(State.Destroy);
				}

				break;
		}
	}

	/// <summary>
	/// Changes direction only when x is outside the limits, so between them the current direction
	/// is kept; the loop runs until the coroutine is stopped.
	/// </summary>
	IEnumerator ChangeDirCor()
	{
		while (true)
		{
			if (transform.position.x > limitMaxX)
			{
				_dir = -dir;
			}

			if (transform.position.x < limitMinX)
			{
				_dir = dir;
			}

			yield return null;
		}
	}

	private void SetupPlayerCar(PlayerCar player)
	{
		this.player = player;
		if (player != null)
		{
			player.ObserveEveryValueChanged(a => a.CurrentState)
				.Subscribe(OnPlayerStateChanged)
				.AddTo(player);

			player.GearBoxCtrl.OnBooster += GearBoxCtrl_OnBooster;
		}
	}

	private void GearBoxCtrl_OnBooster(int level)
	{
		_boostLevel = level;
		// GearBox raises level 1 for a good switch and 2 for a perfect one, and both lead to
		// Break; level 0 marks the end of the boost and leads to Run.
		if (_boostLevel > 0)
		{
			SetState(State.Break);
		}
		else
		{
			SetState(State.Run);
		}
	}

	private void OnDestroy()
	{
		if (player != null)
		{
			player.GearBoxCtrl.OnBooster -= GearBoxCtrl_OnBooster;
		}
	}

	private void OnPlayerStateChanged(PlayerCar.State cState)
	{
		switch (cState)
		{
			case PlayerCar.State.Crash:
				SetState(State.Destroy);
				break;
			case PlayerCar.State.Ready:
				SetState(State.Idle);
				break;
			case PlayerCar.State.Running:
				{
					SetState(State.Chase);

					// Any running coroutine is stopped first so only one coroutine flips _dir.
					if (changeDirCor != null)
					{
						_dir = 0;
						StopCoroutine(changeDirCor);
						changeDirCor = null;
					}

					_dir = dir;
					changeDirCor = StartCoroutine(ChangeDirCor());
				}

				break;
			case PlayerCar.State.WaitForJump:
				// FullStop sets curSpeed to 0, and EvadeTrampoline leaves it there, so the car
				// stays stopped.
				SetState(State.FullStop);
				SetState(State.EvadeTrampoline);

				break;
			case PlayerCar.State.WaitForStop:
				SetState(State.AdjustForDestroy);
				break;
			case PlayerCar.State.Finished:
				SetState(State.Idle);
				break;
		}
	}

	private void SetState(State newState)
	{
		// Setting the current state again is ignored, so entry actions run once per change.
		if (currentState == newState)
			return;

		switch (newState)
		{
			case State.Idle:
				ResetCar();
				break;
			case State.Chase:
				body.RigidBody.Activate();
				break;
			case State.ZigZag:
				break;
			case State.EvadeTrampoline:
				break;
			case State.AdjustForDestroy:
				break;
			case State.Destroy:
				StartCoroutine(DestroyCarEffect());

				break;
			case State.Run:
				{
					// Takes a one-time snapshot of the player's speed times the factor; it is not
					// updated again until Chase.
					curSpeed = player.GearBoxCtrl.CurrentSpeed * _speedUpPower;
				}
				break;
			case State.Break:
				{
					curSpeed = player.GearBoxCtrl.CurrentSpeed * _speedDownPower;
				}
				break;
			case State.FullStop:
				{
					curSpeed = 0;
				}
				break;
		}

		currentState = newState;
	}

	public void ResetCar()
	{
		if (changeDirCor != null)
		{
			_dir = 0;
			StopCoroutine(changeDirCor);
			changeDirCor = null;
		}

		turnPower = 0;

		// The body is moved and its motion cleared so no speed carries into the next run.
		body.SetPositionAndRotation(initialPosition, Quaternion.identity);
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;

		if (body.RigidBody != null)
		{
			body.RigidBody.ClearForces();
		}

		rootView.gameObject.SetActive(true);

		curSpeed = 0;

		foreach (var bBoxShape in colliders)
		{
			bBoxShape.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the colliders and visuals, shows the explosion for one second, then resets through
	/// Idle, whose ResetCar turns them back on.
	/// </summary>
	public IEnumerator DestroyCarEffect()
	{
		foreach (var bBoxShape in colliders)
		{
			bBoxShape.gameObject.SetActive(false);
		}
		SoundManager.ObstacleCrash();
		explodeParticles.Play(true);
		rootView.gameObject.SetActive(false);
		yield return new WaitForSeconds(1f);
		explodeParticles.Stop(true);
		transform.position = initialPosition;
		SetState(State.Idle);
	}
}
