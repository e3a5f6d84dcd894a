/*
 * Keeps a text label showing the coin count, rewritten each time GameData's Coins value changes.
 */
using UnityEngine.UI;
using UnityEngine;
using UniRx;

public class CoinsBlockUI : MonoBehaviour
{
	[SerializeField] private Text labelCoins;

	private void Start()
	{
		GameData.Instance
			.ObserveEveryValueChanged(a => a.Coins)
			.SubscribeToText(labelCoins).AddTo(gameObject);
	}
}
