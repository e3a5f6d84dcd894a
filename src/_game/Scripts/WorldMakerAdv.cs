/*
 * Streams the track like WorldMaker, but the tiles come from a WorldDefData loaded from Resources
 * for the current world. Each new tile is drawn from that definition's element list. Whenever
 * GameData's CurrentWorldId changes, PrepareWorld tears down the old spawn pool and lightmaps and
 * builds the new world's pool, then InitWorld lays out the first stretch. Cloud rows every 200
 * units on z follow the same rules as in WorldMaker. Update streams tiles only once both a player
 * car and a world definition exist.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using UniRx;

public class WorldMakerAdv : MonoBehaviour
{
	[SerializeField]
	private WorldDefData worldDef;

	/// <summary>
	/// Replaced whenever the world changes, with the SpawnPool found on a fresh instance of
	/// worldDef.SpawningPool.
	/// </summary>
	public SpawnPool worldBlocksPool;

	[SerializeField]
	Transform worldRoot;

	[SerializeField]
	private List<GameObject> CloudBlocksPrefabs;

	[SerializeField]
	SpawnPool cloudBlocksPool;

	List<WorldTileBlock> worldObjects;
	LinkedList<WorldTileBlock> blockList;
	LinkedList<Transform> cloudBlockList;

	Vector3 latestPoint;
	Vector3 latestPointCloud;

	PlayerCar player;
    [SerializeField]
	float distanceAhead = 1000;

    [SerializeField]
	float distanceAheadCloud = 600;

    [SerializeField]
	float cloudStartHeight = 300;

    [SerializeField]
	float distancePast = 200;

    [SerializeField]
	float startBackwardOffset = 20;

    /// <summary>
    /// The live instance of the current world's spawning pool prefab; it is destroyed when the
    /// world changes.
    /// </summary>
    GameObject ObjectsPool;

	void Awake()
	{
		worldObjects = new List<WorldTileBlock>();
		blockList = new LinkedList<WorldTileBlock>();
		cloudBlockList = new LinkedList<Transform>();
	}

	void Start()
	{
		PlayerProxy.Instance.CurrentPlayer.Subscribe(a =>
		{
			if (a != null)
				InitCar(a);
		}).AddTo(gameObject);
		
        // ObserveEveryValueChanged also emits the starting value, so the first world is loaded
        // right after Start subscribes.
        GameData.Instance.ObserveEveryValueChanged(a => a.CurrentWorldId)
			.Subscribe(a =>  
            {
                string resourceName = GameData.Instance.CurrentWorld.GetConfig().ResourceName;
                if (Debug.isDebugBuild)
                    Debug.Log("WorldMaker: Load resource: " + resourceName);

                // Looks up Resources path "Worlds/" + the config's ResourceName.
                worldDef = Resources.Load<WorldDefData>("Worlds/" + resourceName);
                // A missing asset is only logged; OnWorldDefChanged still runs.
                if (worldDef == null)
                    Debug.LogError("Unable to load world with id: " + a + " and resource name:" + resourceName);

                OnWorldDefChanged();
            }).AddTo(gameObject);
		InitCloud();
		
	}

	void OnWorldDefChanged()
	{
	    PrepareWorld();
		InitWorld();
	}
	
	void InitCar(PlayerCar newCar)
	{
		player = newCar;
	}
	
	void Update()
	{
		UpdateWorld();
		UpdateCloud();
	}
	
	/// <summary>
	/// The order matters. Old tiles are despawned and the list is cleared while the old pool still
	/// exists. Then the pool object is destroyed and the new world's lightmaps and pool are
	/// installed. UnloadUnusedAssets then frees the previous world's assets that are no longer
	/// referenced.
	/// </summary>
	void PrepareWorld()
	{
		TrailMaker.Instance.Clear();
		if(worldBlocksPool!= null)
			worldBlocksPool.DespawnAll ();
	    if(blockList!=null)
	        blockList.Clear();
		
		if(ObjectsPool != null)
		{
			Destroy(ObjectsPool);
		    // Clears the reference so that it cannot point at the destroyed pool before the
		    // reassignment below.
		    worldBlocksPool = null;
		}
		
		worldDef.ApplyLightmap();
		ObjectsPool = Instantiate (worldDef.SpawningPool);
		worldBlocksPool = ObjectsPool.GetComponent<SpawnPool>();
		
		Resources.UnloadUnusedAssets();
	}
	
	WorldDefData.WorldElement GetRandomElement()
	{
		// Picks uniformly by index; the probability field is not consulted. An empty Elements list
		// makes index 0 out of range.
		return worldDef.Elements [UnityEngine.Random.Range (0, worldDef.Elements.Count)];
		}
	
	void InitWorld()
	{
		Vector3 buildPoint = Vector3.zero - startBackwardOffset * Vector3.forward;
		
		float currentLength = 0f;
		while (currentLength < distanceAhead)
		{
			var element = GetRandomElement();
			Transform tr = worldBlocksPool.Spawn(element.tileBlock);
			WorldTileBlock bl = tr.GetComponent<WorldTileBlock>();
			
			tr.SetParent(worldRoot);
			tr.position = buildPoint - bl.StartPoint.localPosition;
			// Unlike WorldMaker, this measures from the placed tile's position, so latestPoint is
			// the tile's actual end point.
			latestPoint = tr.position + bl.EndPoint.localPosition;
			
			
			buildPoint.z = bl.EndPoint.position.z;
			currentLength += Mathf.Abs(bl.EndPoint.position.z - bl.StartPoint.position.z);
			
			worldObjects.Add(bl);
			blockList.AddLast(bl);
		}
	}
	
	void UpdateWorld()
	{
		// Both checks are needed: tiles cannot stream before a car exists or before a world
		// definition has loaded.
		if (player == null || worldDef == null)
			return;
		
		WorldTileBlock block;
		block = blockList.First.Value;
		
		while (block.transform.position.z + block.EndPoint.localPosition.z + distancePast < player.transform.position.z)
		{
			LinkedListNode<WorldTileBlock> node;
			node = blockList.First;
			worldBlocksPool.Despawn(node.Value.transform, worldBlocksPool.transform);
			blockList.RemoveFirst();
			
			block = blockList.First.Value;
		}
		
		while (latestPoint.z - player.transform.position.z < distanceAhead)
		{
			var element = GetRandomElement();
			// Spawns straight under worldRoot, so no separate SetParent call is needed.
			Transform tr = worldBlocksPool.Spawn(element.tileBlock, worldRoot);
			
			WorldTileBlock bl = tr.GetComponent<WorldTileBlock>();
			
			// Aligns the new tile's StartPoint with the previous end. Example: latestPoint at z
			// 500 with StartPoint at local z -50 and EndPoint at local z 50 gives a pivot at 550
			// and a new latestPoint at 600.
			Vector3 pos = latestPoint - bl.StartPoint.localPosition;
			tr.position = pos;
			
			latestPoint = pos + bl.EndPoint.localPosition;
			
			blockList.AddLast(bl);
		}
    }

    void InitCloud()
	{
		Vector3 buildPoint = Vector3.zero + new Vector3(-40, cloudStartHeight, 100);
		latestPointCloud = buildPoint;
		
		prevPos = player == null ? Vector3.zero : player.transform.position;
	}
	
	/// <summary>
	/// Static, so it is shared by every instance of this class.
	/// </summary>
	private static bool fullDown = false;

	Vector3 prevPos;
	void UpdateCloud()
	{
		if (player == null)
			return;

		if (player.transform.position.y < prevPos.y)
		{
			if (player.transform.localPosition.y > cloudStartHeight)
			{
				fullDown = true;
			}
			else
			{
				fullDown = false;
			}
		}
		else
		{
			fullDown = false;
		}
		prevPos = player.transform.position;

		if (cloudBlockList.Count > 0)
		{
			Transform block;
			block = cloudBlockList.First.Value;
			while (block.transform.position.z + distancePast < player.transform.position.z)
			{
				LinkedListNode<Transform> node;
				node = cloudBlockList.First;
				cloudBlocksPool.Despawn(node.Value.transform, cloudBlocksPool.transform);
				cloudBlockList.RemoveFirst();

				block = cloudBlockList.First.Value;
			}
		}

        while (latestPointCloud.z - player.transform.position.z < distanceAheadCloud)
        {
            Transform tr;

            // The position, rotation and parent are passed in at spawn; only the height is
            // corrected afterwards.
            tr = cloudBlocksPool.Spawn(CloudBlocksPrefabs[Random.Range(0, CloudBlocksPrefabs.Count)],
                latestPointCloud, 
                Quaternion.identity,
                worldRoot);
            
            var newPos = tr.position;

            newPos.y = player.transform.localPosition.y > cloudStartHeight ? player.transform.localPosition.y : cloudStartHeight;
            tr.position = newPos;
            cloudBlockList.AddLast(tr);
            if (fullDown)
            for (int i = 1; player.transform.localPosition.y - cloudStartHeight > i * 200; i++)
            {

                tr = cloudBlocksPool.Spawn(CloudBlocksPrefabs[Random.Range(0, CloudBlocksPrefabs.Count)],
                    latestPointCloud, Quaternion.identity,
                    worldRoot);
                newPos = tr.position;
                newPos.y = player.transform.localPosition.y - i * 200;
                tr.position = newPos;
                cloudBlockList.AddLast(tr);


            }

            latestPointCloud = latestPointCloud + new Vector3(0f, 0f, 200f);
        }
    }

    /// <summary>
    /// Rebuilds with the worldDef and pool already loaded; it does not reload the world resource.
    /// </summary>
    public void ClearAndBuild()
    {

        foreach (var worldBlock in blockList)
            worldBlocksPool.Despawn(worldBlock.transform, worldBlocksPool.transform);

        blockList.Clear();
        foreach (var cloudBlock in cloudBlockList)
            cloudBlocksPool.Despawn(cloudBlock, cloudBlocksPool.transform);

        cloudBlockList.Clear();
        InitWorld();
        InitCloud();
    }
}
