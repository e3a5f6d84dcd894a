/*
 * Static event hub: a UniRx MessageBroker plus events preset to empty handlers, so they can be
 * raised without a null check.
 */
using System;
using UnityEngine;
using UniRx;

public class GameEvents
{
	public static MessageBroker Default = new MessageBroker();

	public static event Action<float> OnSetRecord = (a) => {};
	public static event Action OnTooSlow = () => {};
	public static event Action OnMiniGameClosed = () => {};


	public static void SetRecord(float newValue)
	{
		OnSetRecord(newValue);
	}
	

	public static void MiniGameClosed()
	{
		if (OnMiniGameClosed!=null)
			OnMiniGameClosed();
	}

}
