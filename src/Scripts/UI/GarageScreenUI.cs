/*
 * Drives a garage screen where the player browses car skins, previews one under currentCarRoot,
 * and buys or equips it. Awake wires carsController callbacks and scrolls to the saved skin. The
 * screen hooks OnBeforeShowScreen, OnShowScreen and OnHideScreen freeze a render of the game
 * camera as the background, switch that camera off two seconds after showing and back on when
 * hidden. Selections go through OnCarSelectedCallback, which sets the use and buy buttons from
 * GameData ownership and coins. Buy and Use update GameData, then ApplySelectedCar marks the item,
 * shows the cached preview and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class GarageScreenUI : MonoBehaviour
{
	[SerializeField] private RawImage background;
	[SerializeField] private Camera gameCamera;
	[SerializeField] private Transform currentCarRoot;
	[SerializeField] private SelectableUI buyButton;
	[SerializeField] private SelectableUI useButton;
	[SerializeField] private CarsControllerUI carsController;

	private CarItemUI selectedCar;

	private GameObject currentCarGO;
	/// <summary>
	/// Keyed by SkinId; each preview is instantiated once and later reused by toggling its active
	/// state.
	/// </summary>
	private Dictionary<int, GameObject> cachedSelectedCars = new Dictionary<int, GameObject>();

	private IDisposable cameraDisableTimer;

	private void Awake()
	{
		carsController.Init();
		carsController.SetOnCarSelectedCallback(OnCarSelectedCallback);
		carsController.SetOnRefreshFinishedCallback(OnRefreshFinishedCallback);
		carsController.SetCarsList(ConfigData.Current.CarSkinsConfig.CarSkinsList);
		carsController.MoveTo(GameData.Instance.CarSkinId, instantMove: true);
		// A camera found by the MainCamera tag replaces whatever was assigned in the inspector.
		GameObject mainCameraObject = GameObject.FindGameObjectWithTag("MainCamera");
		if (mainCameraObject != null)
		{
			gameCamera = mainCameraObject.GetComponent<Camera>();
		}
	}

	public void TakeRenderFromCamera()
	{
	}

	public void OnHideScreen()
	{
		if (gameCamera != null)
		{
			gameCamera.enabled = true;
		}
		carsController.hasAppeared = false;
		background.texture = null;
		// Cancels the coroutine from OnShowScreen, so a pending camera shutdown cannot fire after
		// the camera was re-enabled above.
		cameraDisableTimer.Dispose();

		if (selectedCar != null)
		{
			selectedCar.SetSelection(selected: false);
		}
		useButton.Active = false;
		buyButton.Active = false;
	}

	public void OnBeforeShowScreen()
	{
		// Cleared so the Click below is not rejected by OnCarSelectedCallback as a repeat of the
		// previous selection.
		selectedCar = null;
		if (gameCamera != null)
		{
			background.texture = Utils.GetRenderedTexture(gameCamera);
		}
		background.enabled = (gameCamera != null);

		// While the list is refreshing, the saved car is clicked later by
		// OnRefreshFinishedCallback instead.
		if (carsController.isRefreshing)	return;

		carsController.GetCar(GameData.Instance.CarSkinId).Click();
	}

	public void OnShowScreen()
	{
		carsController.hasAppeared = true;
		cameraDisableTimer = Observable.FromCoroutine(DisableGameCamera).Subscribe();
	}

	private void OnRefreshFinishedCallback()
	{
		// Unregisters itself, so only the first refresh completion auto-selects the saved skin.
		carsController.SetOnRefreshFinishedCallback(null);
		carsController.GetCar(GameData.Instance.CarSkinId).Click();
	}

	private void OnCarSelectedCallback(CarItemUI selected)
	{
		// Clicking the already selected skin changes nothing.
		if (selectedCar != null && selected.carSkin.SkinId.Equals(selectedCar.carSkin.SkinId))		return;
		if (selectedCar != null)
		{
			selectedCar.SetSelection(selected: false);
		}
		selectedCar = selected;
		selectedCar.SetSelection(selected: true);
		carsController.MoveTo(selectedCar.carSkin.SkinId);
		// The equipped skin gets the 3D preview and no buttons; any other skin only updates the
		// buttons and leaves the previous preview showing.
		if (GameData.Instance.CarSkinId == selectedCar.carSkin.SkinId)
		{
			useButton.Active = false;
			buyButton.Active = false;
			SetCurrentCar();
			return;
		}
		selectedCar.SetCurrent(current: false);
		bool isOwned = GameData.Instance.AvailableCarSkins.Contains(selectedCar.carSkin.SkinId);
		useButton.Active = isOwned;
		buyButton.Active = !isOwned;
		if (!isOwned)
		{
			// When coins are short the buy button stays visible but cannot be pressed; Buy itself
			// does not check the balance.
			buyButton.Interactable = GameData.Instance.HasEnoughCoins(selectedCar.carSkin.SkinPrice);
		}
	}

	private void SetCurrentCar()
	{
		GameObject carObject;
		if (!cachedSelectedCars.ContainsKey(selectedCar.carSkin.SkinId))
		{
			carObject = Instantiate(selectedCar.carGO, currentCarRoot, false);
			cachedSelectedCars.Add(selectedCar.carSkin.SkinId, carObject);
		}
		else
		{
			carObject = cachedSelectedCars[selectedCar.carSkin.SkinId];
		}
		// If the cached object is already the current one, it is hidden here and reactivated just
		// below.
		if (currentCarGO != null)
		{
			currentCarGO.SetActive(value: false);
		}
		if (!carObject.activeSelf)
		{
			carObject.SetActive(value: true);
		}
		currentCarGO = carObject;
	}

	public void Buy()
	{
		if (selectedCar == null)	return;
		CarItemUI car = carsController.GetCar(GameData.Instance.CarSkinId);
		if (car != null)
		{
			car.SetCurrent(current: false);
		}
		GameData.Instance.DeductCoins(selectedCar.carSkin.SkinPrice);
		GameData.Instance.UnlockSkinId(selectedCar.carSkin.SkinId);
		// A price of 0 marks the item as owned in the list.
		selectedCar.SetPrice(0);
		buyButton.Active = false;
		ApplySelectedCar();
	}

	public void Use()
	{
		CarItemUI car = carsController.GetCar(GameData.Instance.CarSkinId);
		if (car != null)
		{
			car.SetCurrent(current: false);
		}
		GameData.Instance.SetSkinId(selectedCar.carSkin.SkinId);
		ApplySelectedCar();
	}

	private void ApplySelectedCar()
	{
		selectedCar.SetCurrent(current: true);
		SetCurrentCar();
		useButton.Active = false;
		// Persists the purchase or the newly equipped skin.
		GameData.Instance.Save();
	}

	private IEnumerator DisableGameCamera()
	{
		// For two seconds the frozen background texture covers the view before the camera stops
		// rendering.
		yield return new WaitForSeconds(2f);
		if (gameCamera != null)
		{
			gameCamera.enabled = false;
		}
	}
}
