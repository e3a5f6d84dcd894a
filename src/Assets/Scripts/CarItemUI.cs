/*
 * Shows one car skin as a clickable tile in a scrolling list. SetCar loads the skin prefab from
 * Resources and spawns it under carRoot, and SetSelection, SetCurrent and SetPrice toggle the
 * overlays. Clicks from the event system or from Click are passed to the owner's callback, which
 * receives this tile.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CarItemUI : MonoBehaviour, IPointerClickHandler {
    [SerializeField]
    private Transform carRoot;
    [SerializeField]
    private Image selectionIndicator;
    [SerializeField]
    private Image currentCarIndicator;
    [SerializeField]
    private PriceUI priceBlock;

    public GameObject carGO { get; private set; }
    public ConfigData.CarSkin carSkin {get; private set;}
    /// <summary>
    /// Calls SetActive only when the state differs, so repeated assignments from a refresh loop do
    /// nothing.
    /// </summary>
    public bool Active {
        get { return gameObject.activeSelf; }
        set {
            if (gameObject.activeSelf != value)
                gameObject.SetActive(value);
        }
    }

    private Action<CarItemUI> onClick;

    public void SetOnClickCallback(Action<CarItemUI> onClickCallback) {
        this.onClick = onClickCallback;
    }

    public void SetCar(ConfigData.CarSkin carSkin) {
        // The path is the skins folder constant with the skin id appended. A missing prefab leaves
        // carSkin and any spawned model unchanged.
        var skinRes = Resources.Load<GameObject>(Constants.ResourcesConstants.PATH_TO_GARAGE_SKINS + carSkin.SkinId);
        if (skinRes == null) {
            Debug.LogWarning("Car prefab with id: " + carSkin.SkinId + " has't been found");
            return;
        }

        this.carSkin = carSkin;
        // make sure we don't change the same gameobject! 
        if (carGO != null)
            return;

        // Runs once per tile: later SetCar calls update carSkin but keep this model. Passing false
        // keeps the prefab's local pose relative to carRoot.
        carGO = Instantiate<GameObject>(skinRes, carRoot, false);
    }

    public void SetSelection(bool selected) {
        selectionIndicator.enabled = selected;
    }
    public void SetCurrent(bool current) {
        currentCarIndicator.enabled = current;
    }
    public void SetPrice(int price) {
        // The list passes 0 for skins that are already owned, so the price block is hidden instead
        // of showing 0.
        if (price == 0) {
            priceBlock.Hide();
            return;
        }

        priceBlock.Show();
        priceBlock.SetPrice(price);
    }

    private void DisableAllMonos(GameObject target) {
        var monos = target.GetComponentsInChildren<MonoBehaviour>();
        if (monos == null)
            return;

        for (int i = 0; i < monos.Length; i++) {
            monos[i].enabled = false;
        }

    }
    private void DisableAllAnimators(GameObject target) {
        var anims = target.GetComponentsInChildren<Animator>();
        if (anims == null)
            return;

        for (int i = 0; i < anims.Length; i++) {
            anims[i].enabled = false;
            // Deactivating an animator's object also hides its children. If target itself holds an
            // animator, it is switched off here and turned back on below.
            anims[i].gameObject.SetActive(false);
        }

        if (!target.activeInHierarchy)
            target.SetActive(true);
    }

    private void ChangeLayer(int targetLayer, Transform target) {
        target.gameObject.layer = targetLayer;
        if (target.childCount == 0)
            return;
        foreach (Transform child in target.transform) {
            ChangeLayer(targetLayer, child);
        }
    }

    
    private void DisableAllTrails(GameObject target) {
        var trails = target.GetComponentsInChildren<TrailRenderer>();
        if (trails == null)
            return;

        for (int i = 0; i < trails.Length; i++) {
            trails[i].enabled = false;
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        Click();
    }

    /// <summary>
    /// Lets code take the same path as a pointer click. Does nothing until a callback has been set.
    /// </summary>
    public void Click() {
        if (onClick != null)
            onClick(this);
    }
}
