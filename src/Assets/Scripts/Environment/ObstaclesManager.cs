/*
 * Spawns random obstacles from a pool in batches ahead of the player car and despawns those it has
 * passed, while tracking is on. Spacing and batch size come from GameSettings, and the current
 * player arrives through PlayerProxy. When the car enters Running, all obstacles are cleared and
 * tracking starts; it stops on Finished or on game over. Placed obstacles are kept in a linked
 * list in spawn order, so the oldest one is at the front.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UniRx;
using UnityEngine;

public class ObstaclesManager : MonoBehaviour
{
	[SerializeField]
	private SpawnPool obstaclesPool;

	[SerializeField]
	private float aheadStartDistance = 50f;

	[SerializeField]
	public int amountOfObjectsAhead = 10;

	[SerializeField]
	public float minDistance = 4f;

	[SerializeField]
	public float maxDistance = 10f;

	[SerializeField]
	private float behindDistance = 10f;

	private List<PrefabPool> pools;

	private PlayerCar car;
	private GameController gameControl;

	private LinkedList<Transform> placedObjects;
	private float lastPlacedZ;

	private bool trackingEnabled = false;
	private float lastTrackingZ;

	private void Start()
	{
		pools = new List<PrefabPool>();
		placedObjects = new LinkedList<Transform>();
		pools.AddRange(obstaclesPool.prefabPools.Values);

		gameControl = GameController.Instance;
		// These values overwrite whatever was set in the inspector.
		minDistance = GameSettings.Instance.ObMinDistance;
		maxDistance = GameSettings.Instance.ObMaxDistance;
		amountOfObjectsAhead = GameSettings.Instance.ObAheadObjects;
		PlayerProxy.Instance.CurrentPlayer.Subscribe(a => { SetupPlayerCar(a); });

		gameControl.ObserveEveryValueChanged(a => a.CurrentState)
			.Subscribe(a => { OnGameControlState(a); });
	}

	private void OnGameControlState(GameController.State state)
	{
		if (state == GameController.State.GameOver)
		{
			trackingEnabled = false;
		}
	}

	private void SetupPlayerCar(PlayerCar acar)
	{
		if (acar == null)
			return;

		car = acar;

		// The subscription is tied to the car's GameObject, so it ends when that car is destroyed.
		car.ObserveEveryValueChanged(a => a.CurrentState)
			.Subscribe(a => { OnCarChangeState(a); })
			.AddTo(car.gameObject);
	}

	private void OnCarChangeState(PlayerCar.State state)
	{
		switch (state)
		{
			case PlayerCar.State.Running:
				trackingEnabled = true;
				lastPlacedZ = 0;
				placedObjects.Clear();
				obstaclesPool.DespawnAll();
				break;
			case PlayerCar.State.Finished:
				trackingEnabled = false;
				break;
			case PlayerCar.State.WaitForStop:
				break;
		}
	}

	void Update()
	{
		if (trackingEnabled)
		{
			DoTracking();
		}
	}

	private void DoTracking()
	{
		// Tracking only acts once the car is more than 10 units past DistanceWaitForStop, below
		// height 5 and moving downward.
		if (car.transform.position.z > gameControl.DistanceWaitForStop + 10)
		{
			if (car.transform.position.y < 5)
			{
				if (car.Body.velocity.y < 0)
				{
					// Check for behind
					int i = 0;
					LinkedListNode<Transform> node = placedObjects.First;

					// Removal runs from the oldest obstacle and stops at the first one that is not
					// yet behindDistance behind the car.
					while (node != null)
					{
						if (node.Value.position.z + behindDistance < car.transform.position.z)
						{
							obstaclesPool.Despawn(node.Value);
							placedObjects.RemoveFirst();
							node = placedObjects.First;
						}
						else
						{
							break;
						}
					}

					// Check for ahead
					float startPlacingZ = car.transform.position.z + aheadStartDistance;

					// A new batch starts only when the start point is at least maxDistance past
					// the end of the last batch. Example: car at z 100, aheadStartDistance 50 and
					// lastPlacedZ 145 give a gap of 5, which is below a maxDistance of 10, so
					// nothing is spawned.
					if (startPlacingZ - lastPlacedZ < maxDistance)
						return;

					Vector3 placePos = Vector3.zero;
					placePos.z = startPlacingZ;

					for (; i < amountOfObjectsAhead; i++)
					{
						int poolIndex = UnityEngine.Random.Range(0, pools.Count);
						Transform currentSpawn = obstaclesPool.Spawn(pools[poolIndex].prefab);

						// A failed spawn still counts toward amountOfObjectsAhead.
						if (currentSpawn == null)
							continue;

						placedObjects.AddLast(currentSpawn);
						var obController = currentSpawn.GetComponent<ObstacleDestroyControl>();

						// The offset is random within the obstacle's PlaceRadius; its height is
						// zeroed so the spread is only along x and z.
						Vector3 spawnInsideXZ = UnityEngine.Random.insideUnitSphere * obController.PlaceRadius;
						spawnInsideXZ.y = 0;

						currentSpawn.position = placePos + spawnInsideXZ;
						currentSpawn.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0);

						obController.PlaceObject();
						// Each next obstacle lies a random step between minDistance and
						// maxDistance further along z.
						placePos.z += UnityEngine.Random.Range(minDistance, maxDistance);
					}
					// Records where the batch ended so the next batch starts beyond it.
					lastPlacedZ = placePos.z;
				}
			}
		}
	}
}
