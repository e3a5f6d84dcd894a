/*
 * Exposes the most recently awakened instance as Instance and gives the vector from the start
 * point to the finish point; Instance is cleared on destroy.
 */
using BulletSharp.Math;
using BulletUnity;
using UnityEngine;

public class BumperCar : MonoBehaviour
{
	[SerializeField]
	private Transform startPoint;

	[SerializeField]
	private Transform finishPoint;

	private static BumperCar _instance;

	public Vector3 RampVector
	{
		get { return finishPoint.position - startPoint.position; }
	}

	public static BumperCar Instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		_instance = null;
	}
}
