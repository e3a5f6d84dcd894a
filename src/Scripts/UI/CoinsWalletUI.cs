/*
 * Shows the coin total in a label and, when GameData's Coins changes, counts the shown number to
 * the new value over one second with a DOTween tween, then punches the scale of a separate object.
 * latestAmount holds the number currently displayed and is the tween's start value. If coins
 * change while a tween is still running, that tween is retargeted instead of a second one being
 * started.
 */
using UnityEngine.UI;
using UnityEngine;
using UniRx;
using DG.Tweening;

public class CoinsWalletUI : MonoBehaviour
{
	[SerializeField] private Text coinsLabel;
	[SerializeField] private Transform shakeObject;

	private int latestAmount;
	private int newAmount;
	private Tweener tween;

	private void Awake()
	{

	}

	int NewAmount
	{
		get { return newAmount; }
	}

	void Start()
	{
		latestAmount = GameData.Instance.Coins;
		coinsLabel.text = GameData.Instance.Coins.ToString();

		GameData.Instance.ObserveEveryValueChanged<GameData, int>(a => a.Coins)
			.Subscribe(OnCoinsChange).AddTo(gameObject);
	}

	private void OnCoinsChange(int coins)
	{
		newAmount = coins;
		if (tween != null && tween.IsPlaying()) 
		{
			// snapStartValue true restarts the running tween from the value now shown, with a
			// fresh one-second duration.
			tween.ChangeEndValue (newAmount, 1f, true).OnComplete (() => 
				{
				latestAmount = coins;
				shakeObject.localScale = Vector3.one;
					shakeObject.DOPunchScale(Vector3.one * 1.05f, 0.8f, 1, 0.5f);
			});
			return;
		}
		tween = DOTween.To (() => latestAmount, x => 
		{
			latestAmount = x; coinsLabel.text = latestAmount.ToString();
		}, NewAmount, 1f).OnComplete (() => 
			{
				latestAmount = coins;
				shakeObject.localScale = Vector3.one;
				shakeObject.DOPunchScale(Vector3.one * 1.05f, 0.8f, 1, 0.5f);
		});
	}

	void PunchVFX()
	{
	}
}
