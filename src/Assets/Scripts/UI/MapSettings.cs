/*
 * Asset holding the map colours. The in-progress and completed colours fill progress lines, and a
 * list maps each location state (locked, current, unlocked) to a background colour. This top-level
 * MapLocation is separate from the MapLocation classes nested in the map screens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Settings/Map/MapSettings", menuName = "Settings/Map")]
public class MapSettings : ScriptableObject
{
	[SerializeField]
	private			List<MapLocation>	locations;		
	public			Color				inProgressColor;
	public			Color				completedColor;
	
	public MapLocation	GetMapSettings(EMapLocationType eMapLocation)
	{
		// List.Find returns the first entry with that state, or null if none matches.
		return	locations.Find( x => x.eMapLocation == eMapLocation  );
	}
}

public enum EMapLocationType
{
	Locked,
	Current,
	Unlocked
}

[Serializable]
public class	MapLocation
{
	public	EMapLocationType eMapLocation;
	public	Color	locationBackgroundColor;
}
