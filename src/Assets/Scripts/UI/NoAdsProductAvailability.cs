/*
 * Hides the no-ads button once premium mode is on, by watching GameData.PremiumMode through UniRx.
 */
using UniRx;
using UnityEngine;

public class NoAdsProductAvailability : MonoBehaviour
{

	[SerializeField] public GameObject btn;

	private void Awake()
	{
		// ObserveEveryValueChanged polls the value every frame. AddTo ends the subscription when
		// this GameObject is destroyed.
		GameData.Instance
			.ObserveEveryValueChanged(a => a.PremiumMode)
			.Subscribe(_SwitchNoAdsIcon).AddTo(gameObject);
		// Sets the button once straight away, so it is correct before the first change is seen.
		_SwitchNoAdsIcon(GameData.Instance.PremiumMode);
		Debug.LogFormat("<color=green>{0}</color>", "NoAdsProductAvailability -> Awake: Premium" ,  GameData.Instance.PremiumMode);

	}

	private void _SwitchNoAdsIcon(bool isPremium)
	{
		btn.SetActive(!isPremium);
	}
}
