/*
 * Keeps a list of pooled distance markers and rebuilds it from the current world's latest
 * distances whenever the world id changes. When a new record distance is shown, it reuses or
 * spawns a marker.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class CheckpointMaker : MonoBehaviour {
    [SerializeField]
    private float closesThreshold = 20f;
    [SerializeField]
    GameObject checkpointPrefab;
    PathologicalGames.SpawnPool pool;
    LinkedList<DistanceScore3DUI> checkPoints;
    GameData gameData;

    void Awake() {
        pool = GetComponent<PathologicalGames.SpawnPool>();
        checkPoints = new LinkedList<DistanceScore3DUI>();
    }

    void Start() {
        gameData = GameData.Instance;
        // ObserveEveryValueChanged checks CurrentWorldId each frame and also emits the initial
        // value, so the markers are built once at start.
        gameData.ObserveEveryValueChanged(a => a.CurrentWorldId).Subscribe(a => RefreshForCurrentWorld()).AddTo(gameObject);
    }

    public void ShowNewRecord(int distance) {
        DistanceScore3DUI newPoint = null;
        foreach (DistanceScore3DUI item in checkPoints) {
            // Reuses a marker whose z lies within closesThreshold of the distance: with threshold
            // 20, a marker at z 490 is reused for 500.
            if (Mathf.Abs(item.transform.position.z - distance) < closesThreshold) {
                newPoint = item;
                break;
            }
        }
        if (newPoint == null) {
            Transform ttr = pool.Spawn(checkpointPrefab);
            // Each spawned marker is laid flat by a 90 degree turn about x.
            ttr.localEulerAngles = new Vector3(90, 0, 0);
            newPoint = ttr.GetComponent<DistanceScore3DUI>();
            checkPoints.AddLast(newPoint);
        }
        newPoint.ShowFinishLine(distance);
    }

    /// <summary>
    /// Despawns every marker back to the pool before the list is cleared, then spawns one per
    /// stored distance, in order.
    /// </summary>
    public void RefreshForCurrentWorld() {
        foreach (var item in checkPoints) {
            pool.Despawn(item.transform);
        }
        checkPoints.Clear();
        List<int> cps = gameData.CurrentWorld.LatestDistances;
        foreach (var item in cps) {
            Transform ttr = pool.Spawn(checkpointPrefab);
            ttr.localEulerAngles = new Vector3(90, 0, 0);
            DistanceScore3DUI newPoint = ttr.GetComponent<DistanceScore3DUI>();
            newPoint.PlaceFinishLine(item);
            checkPoints.AddLast(newPoint);
        }
    }
}
