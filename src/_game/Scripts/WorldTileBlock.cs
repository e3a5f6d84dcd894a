/*
 * Marks a tile's entry and exit transforms, which the world makers use to chain tiles end to end.
 */
using UnityEngine;
using PathologicalGames;

public class WorldTileBlock : MonoBehaviour
{
	public Transform StartPoint;
	public Transform EndPoint;
}
