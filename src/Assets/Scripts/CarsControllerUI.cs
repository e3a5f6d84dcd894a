/*
 * Drives a horizontal scroll list of car tiles that snaps to the nearest car when a fling slows
 * down. SetCarsList stores the skins and computes one normalized scroll position per car. It then
 * starts a coroutine that creates missing CarItemUI tiles and fills them one at a time. Init must
 * run first, because it creates the lists and hooks the scroll listener. MoveTo and the snapping
 * share isMoving and moveRoutine, so only one glide runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class CarsControllerUI : MonoBehaviour {
    [SerializeField]
    private CarItemUI carItemPrefab;
    [SerializeField]
    private ScrollRect carsScroll;
    [SerializeField]
    private HorizontalLayoutGroup hCarsGroup;
    [SerializeField]
    private float speedThreshold = 1f;
    [SerializeField]
    private float moveDuration = 1f;
    [SerializeField]
    private AnimationCurve paddingCurve;
    private List<CarItemUI> carItems;

    private Action<CarItemUI> onCarSelectedCallback;

    private List<ConfigData.CarSkin> cars;
    private List<float> carsPositions;
    private float carOffset;
    private float prevHSpeed;
    private bool isMoving;


    private WaitForSeconds waitSec = new WaitForSeconds(0.05f);
    private WaitForEndOfFrame endFrame;

    private Coroutine moveRoutine;

    public bool isRefreshing { get; private set; }

    public void SetOnRefreshFinishedCallback(Action callback) {
        onRefreshFinishedCallback = callback;
    }

    public bool hasAppeared { get; set; }

    public void SwitchContent(bool value) {
        carsScroll.content.gameObject.SetActive(value);
    }

    public void Init() {
        // calculate padding
        var ratio = Screen.width / (float)Screen.height;
        // Side padding is a curve sampled at the aspect ratio (about 1.78 at 1920x1080), rounded
        // up to whole pixels.
        var padding = Mathf.CeilToInt(paddingCurve.Evaluate(ratio));
        hCarsGroup.padding.left = padding;
        hCarsGroup.padding.right = padding;

        endFrame = new WaitForEndOfFrame();
        carItems = new List<CarItemUI>();
        carsPositions = new List<float>();
        carOffset = 0f;
        prevHSpeed = 0f;
        isMoving = false;
        hasAppeared = false;
        isRefreshing = false;

        carsScroll.onValueChanged.AddListener(OnScrollValueChanged);
    }

    public CarItemUI GetCar(int index) {
        if (index < 0 || index >= carItems.Count)
            return null;

        return carItems[index];
    }

    public void SetOnCarSelectedCallback(Action<CarItemUI> onCarSelectedCallback = null) {
        this.onCarSelectedCallback = onCarSelectedCallback;
    }

    public void SetCarsList(List<ConfigData.CarSkin> carSkins) {
        this.cars = carSkins;
        RefreshCarsPositions();
        // Positions are computed before the refresh coroutine starts, so snapping has targets
        // while the tiles are still filling.
        Observable.FromCoroutine(RefreshListRoutine)
            .Subscribe();
    }

    public void RefreshList() {
        // check if there is enough items to show
        if (cars.Count > carItems.Count)
            AddNewItems(cars.Count - carItems.Count);

        for (int i = 0; i < cars.Count; i++) {
            carItems[i].SetOnClickCallback(onCarSelectedCallback);
            carItems[i].SetCar(cars[i]);
            // Owned skins get price 0, which makes the tile hide its price block.
            var price = GameData.Instance.AvailableCarSkins.Contains(cars[i].SkinId) ? 0 : cars[i].SkinPrice;
            carItems[i].SetPrice(price);
            carItems[i].Active = true;
            //set current car
            var current = i == GameData.Instance.CarSkinId;
            carItems[i].SetCurrent(current);
            carItems[i].SetSelection(false);
        }
    }

    private Action onRefreshFinishedCallback;

    private IEnumerator RefreshListRoutine() {
        // A call during a running refresh exits at once. cars has already been replaced, and the
        // running loop reads cars on every step.
        if (isRefreshing)
            yield break;

        isRefreshing = true;

        // check if there is enough items to show
        if (cars.Count > carItems.Count)
            StartCoroutine(AddNewItemsRoutine(cars.Count - carItems.Count));

        for (int i = 0; i < cars.Count; i++) {
            carItems[i].SetOnClickCallback(onCarSelectedCallback);
            yield return waitSec;
            carItems[i].SetCar(cars[i]);
            var price = GameData.Instance.AvailableCarSkins.Contains(cars[i].SkinId) ? 0 : cars[i].SkinPrice;
            carItems[i].SetPrice(price);
            carItems[i].Active = true;
            //set current car
            var current = i == GameData.Instance.CarSkinId;
            carItems[i].SetCurrent(current);
            carItems[i].SetSelection(false);
        }

        isRefreshing = false;

        if (onRefreshFinishedCallback != null)
            onRefreshFinishedCallback();
    }

    /* REFRESH LIST METHODS */

    private void AddNewItems(int countToAdd) {
        for (int i = 0; i < countToAdd; i++) {
            var newItem = AddNewItem();
            carItems.Add(newItem);
        }
    }

    private IEnumerator AddNewItemsRoutine(int countToAdd) {
        for (int i = 0; i < countToAdd; i++) {
            var carItem = AddNewItem();
            carItems.Add(carItem);
            yield return waitSec;
        }
    }

    private CarItemUI AddNewItem() {
        return Instantiate<CarItemUI>(carItemPrefab, carsScroll.content, false);
    }

    private void HideUnusedItems(int usedItemsCount) {
        for (int i = usedItemsCount; i < carItems.Count; i++) {
            carItems[i].Active = false;
        }
    }

    private IEnumerator HideUnusedItemsRoutine(int usedItemsCount) {
        for (int i = usedItemsCount; i < carItems.Count; i++) {
            carItems[i].Active = false;
            yield return endFrame;
        }
    }

    /* AUTO POSITIONING */

    public void MoveTo(int carIndex, bool instantMove = false) {
        if (carIndex < 0 || carIndex >= carsPositions.Count)
            return;

        var dest = carsPositions[carIndex];
        MoveTo(dest, instantMove);
    }

    private void MoveTo(float dest, bool force = false) {
        // An instant move cancels any glide first, so the coroutine cannot overwrite the jump on
        // its next frame.
        if (force) {
            StopMovement();
            carsScroll.horizontalNormalizedPosition = dest;
            return;
        }

        // While a glide runs, new targets are dropped rather than queued.
        if (isMoving)
            return;

        moveRoutine = StartCoroutine(Movement(carsScroll.horizontalNormalizedPosition, dest));
    }

    private void OnScrollValueChanged(Vector2 value) {
        if (cars == null || !hasAppeared)
            return;

        var hSpeed = Mathf.Abs(carsScroll.velocity.x);
        // if speed approaches zero we should find closest tuner
        if (hSpeed < speedThreshold && prevHSpeed > hSpeed) {
            carsScroll.velocity = Vector2Int.zero;
            MoveToClosest();
            return;
        }
        prevHSpeed = hSpeed;
    }

    private void MoveToClosest() {
        var dest = FindClosest(carsScroll.horizontalNormalizedPosition);
        MoveTo(dest);
    }

    private float FindClosest(float currPos) {
        // Example with 5 cars: carOffset is 0.25. At 0.6 the index is floor(2.4) = 2, and leftDist
        // 0.1 beats rightDist 0.15, so 0.5 wins. Overscroll is clamped to the end positions.
        int index = Mathf.FloorToInt(currPos / carOffset);
        if (index < 0)
            index = 0;
        if (index >= carsPositions.Count) {
            index = carsPositions.Count - 1;
        }

        if (index == cars.Count - 1)
            return carsPositions[index];

        var leftPos = carsPositions[index];
        var rightPos = carsPositions[index + 1];

        var leftDist = currPos - leftPos;
        var rightDist = rightPos - currPos;

        if (leftDist <= rightDist)
            return carsPositions[index];

        return carsPositions[index + 1];
    }

    private void RefreshCarsPositions() {
        carsPositions.Clear();

        // Spreads the positions evenly over 0..1, with the first car at 0 and the last at about 1.
        carOffset = 1f / (cars.Count - 1);
        var dest = 0f;

        for (int i = 0; i < cars.Count; i++) {
            carsPositions.Add(dest);
            dest += carOffset;
        }
    }

    private void StopMovement() {
        if (moveRoutine != null)
            StopCoroutine(moveRoutine);

        // Reset here because a stopped coroutine never reaches its own isMoving = false.
        isMoving = false;
    }

    private IEnumerator Movement(float src, float dest) {
        var innerTime = 0f;

        isMoving = true;
        while (innerTime < moveDuration) {
            innerTime += Time.deltaTime;
            // Glides linearly over moveDuration seconds. Mathf.Lerp clamps t, so the frame where
            // innerTime overshoots still lands exactly on dest.
            carsScroll.horizontalNormalizedPosition = Mathf.Lerp(src, dest, innerTime / moveDuration);
            yield return null;
        }
        isMoving = false;
    }
}
