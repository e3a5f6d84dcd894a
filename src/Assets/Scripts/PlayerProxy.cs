/*
 * Keeps exactly one player car matching GameData's CarSkinId. Start watches that value, and on
 * each change SpawnCar loads the prefab at the player-cars path plus the id. It publishes the new
 * car through CurrentPlayer and only then destroys the previous one. A missing prefab is logged
 * and leaves the current car in place.
 */
using UniRx;
using UnityEngine;

public class PlayerProxy : MonoBehaviour
{
	public static PlayerProxy Instance;

	public ReactiveProperty<PlayerCar> CurrentPlayer = new ReactiveProperty<PlayerCar>();

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		GameData.Instance.ObserveEveryValueChanged(a => a.CarSkinId)
			.Subscribe(SpawnCar)
			.AddTo(gameObject);
	}

	private void SpawnCar(int skinId)
	{
		var prefab = Resources.Load<GameObject>(Constants.ResourcesConstants.PATH_TO_PLAYER_CARS + skinId);
		if (prefab == null)
		{
			Debug.LogError("Unable to load player car with skin id: " + skinId);
			return;
		}

		var oldCar = CurrentPlayer.Value;
		CurrentPlayer.Value = Instantiate(prefab).GetComponent<PlayerCar>();

		if (oldCar != null)
		{
			Destroy(oldCar.gameObject);
		}
	}
}
