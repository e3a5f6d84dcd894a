/*
 * Spawns trail objects from a pool, keeps a list of what it handed out, and returns them to the
 * pool one at a time or all at once. Every time the observed game controller state becomes
 * Playing, all trails are cleared. The static Instance is set in Awake, and gameController must be
 * assigned before then, because the state subscription is made there.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using UniRx;

public class TrailMaker : MonoBehaviour
{
    public static TrailMaker Instance;

    public PathologicalGames.SpawnPool trailsPool;
    public GameController gameController;

    [SerializeField]
    GameObject TrailPrefab;
    [SerializeField]
    GameObject TrailBigPrefab;

    List<Transform> objects;

    void Awake()
    {
        Instance = this;
        objects = new List<Transform>();

        gameController.ObserveEveryValueChanged(a => a.CurrentState).Subscribe(OnStateChanged);
    }

    /// <summary>
    /// Parents to root first and then sets the world position, so the trail lands at position
    /// regardless of root's transform.
    /// </summary>
    public GameObject AddTrail(Transform root, Vector3 position)
    {
        var tmp = trailsPool.Spawn(TrailPrefab);

        objects.Add(tmp);
        tmp.SetParent(root);
        tmp.position = position;

        return tmp.gameObject;
    }

    public GameObject AddBiggerTrail(Transform root, Vector3 position)
    {
        var tmp = trailsPool.Spawn(TrailBigPrefab);

        objects.Add(tmp);
        tmp.SetParent(root);
        tmp.position = position;

        return tmp.gameObject;
    }

    /// <summary>
    /// Despawned trails are parented back under this object.
    /// </summary>
    public void RemoveTrail(GameObject trail)
    {
        objects.Remove(trail.transform);
        trailsPool.Despawn(trail.transform, transform);
    }

    public void OnStateChanged(GameController.State state)
    {
        // Reads the controller's current state rather than the argument.
        switch(gameController.CurrentState)
        {
            case GameController.State.Playing:
                Clear();
                break;
        }
    }

    public void Clear()
    {
        foreach (var obj in objects)
        {
            trailsPool.Despawn(obj, transform);
        }

        objects.Clear();
        // After the tracked trails are despawned, DespawnAll returns anything else the pool still
        // has out.
        trailsPool.DespawnAll();
    }
}
