/*
 * Shows the driving distance against the current world's unlock distance as a fill gauge and
 * places a marker at the world's best distance. Three streams feed it. A world change resets the
 * counters and resubscribes to that world's MaxDistance, a new player car adds a subscription to
 * the car's Distance, and each distance sample updates the label and the fill.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DistanceGaugeUI : MonoBehaviour
{
	[SerializeField] private RectTransform recordView;
	[SerializeField] private Text recordLabel;
	[SerializeField] private RectTransform gaugeView;
	[SerializeField] private Image gaugeFiller;
	[SerializeField] private Text currentDistanceLabel;
	[SerializeField] private Text maxDistanceText;

	private PlayerCar player;
	private GameData gameData;

	private float maxDistance;
	private float lastDistance;
	private float distance;

	private IDisposable currWorld; //worlds events

	private void Start()
	{
		gameData = GameData.Instance;
		gameData.ObserveEveryValueChanged(a => a.CurrentWorldId)
			.Subscribe(OnWorldChanged).AddTo(gameObject);
		PlayerProxy.Instance.CurrentPlayer
			.Subscribe(a =>
			{
				if (a != null)
					SetupPlayer(a);
			})
			.AddTo(gameObject);
	}

	private void SetupPlayer(PlayerCar newPlayerCar)
	{
		// lastDistance is above zero only after a car has reported distance in this world. A
		// replacement car's display therefore starts from the world's last recorded distance
		// rather than from zero.
		if (lastDistance > 0)
			distance = gameData.CurrentWorld.LatestDistances[gameData.CurrentWorld.LatestDistances.Count - 1];
		player = newPlayerCar;

		maxDistance = gameData.CurrentWorld.GetConfig().UnlockDistance;
		maxDistanceText.text = ((int)maxDistance).ToString();

		player.ObserveEveryValueChanged(a => a.Distance)
			.Subscribe(a =>
			{
				var val = a / maxDistance;
				lastDistance = a;
				currentDistanceLabel.text = ((int)a).ToString() + Loc.Get("M");
				gaugeFiller.fillAmount = val;
			}).AddTo(player.gameObject);

		currentDistanceLabel.text = distance.ToString() + Loc.Get("M");
		if (distance > 0)
		{
			gaugeFiller.fillAmount = distance / maxDistance;
		}
	}

	private void OnWorldChanged(int newWorldId)
	{
		currentDistanceLabel.text = 0 + Loc.Get("M");
		lastDistance = 0;
		distance = 0;

		if (currWorld != null)
		{
			// Disposing the previous world's subscription stops marker updates coming from a world
			// that is no longer shown.
			currWorld.Dispose();
		}

		currWorld = gameData.CurrentWorld.ObserveEveryValueChanged(a => a.MaxDistance)
			.Subscribe(OnMaxDistanceChange).AddTo(gameObject);
	}

	private void OnMaxDistanceChange(int newMaxDistance)
	{
		if(GameController.Instance.CurrentState!=GameController.State.MainMenu && GameController.Instance.CurrentState != GameController.State.Initializing)
		{
			SoundManager.BestDistanceMoved();
		}

		maxDistance = ConfigData.Current.WorldsConfig.GetById(gameData.CurrentWorldId).UnlockDistance;
		recordLabel.text = newMaxDistance.ToString();
		maxDistanceText.text = ((int)maxDistance).ToString();

		Vector3 pos = recordView.localPosition;
		float gaugeWidth = gaugeView.rect.width;
		// The best-distance fraction, capped at 1, minus 0.5 and then times the gauge width,
		// centres the marker range on the gauge. For example, a best of 500 out of 1000 on a gauge
		// 200 wide puts the marker at x 0, and a best of 1000 or more puts it at x 100.
		float offset = ((newMaxDistance < maxDistance ? newMaxDistance / maxDistance : 1f) - 0.5f) * gaugeWidth;
		gaugeFiller.fillAmount = newMaxDistance / maxDistance;
		pos.x = offset;
		recordView.localPosition = pos;
	}
}
