/*
 * Holds one world's definition: the tile prefabs to pick from, the spawn pool prefab and baked
 * lightmap textures. ApplyLightmap installs those lightmaps into the scene's global
 * LightmapSettings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldDefData : ScriptableObject
{
	[Serializable]
	public class WorldElement
	{
		public GameObject tileBlock;
		public float probability = 1f;
	}
	
	public List<WorldElement> Elements;
	
	public GameObject SpawningPool;
	
	public List<Texture2D> lmLight;
	public List<Texture2D> lmShadow;
    
    public void ApplyLightmap()
    {
	    // A null or empty list returns early, so the lightmaps already in the scene stay as they
	    // are.
	    if (lmLight == null)
		    return;
	    if(lmLight.Count == 0)
		    return;

	    int index = 0;

	    var settings = new List<LightmapData>();

	    for (index = 0; index < lmLight.Count; index++)
	    {
		    var data = new LightmapData();
		    data.lightmapColor = lmLight[index];

		    // Shadow masks pair with colour maps by index; a shorter shadow list leaves the later
		    // entries without a mask.
		    if (lmShadow != null && index < lmShadow.Count)
			    data.shadowMask = lmShadow[index];

		    settings.Add(data);
	    }
	    if(Debug.isDebugBuild)
		    Debug.LogWarning("Applying lightmap: " + settings.Count + " elements");
	    LightmapSettings.lightmaps = settings.ToArray();
	    // Replaces every scene lightmap at once and forces non-directional mode.
	    LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
    }
}
