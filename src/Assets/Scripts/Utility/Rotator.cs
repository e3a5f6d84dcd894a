/*
 * Spins this object around its own up axis at rotateSpeed degrees per second, optionally starting
 * from a random heading chosen once in Awake.
 */
using System;
using UnityEngine;

public class Rotator : MonoBehaviour
{
  [SerializeField] private float rotateSpeed = 5f;
  [SerializeField] private bool useRandomRotateShift = true;

  private void Awake()
  {
    if (useRandomRotateShift)
    {
      var shift = UnityEngine.Random.Range(0f, 360f);
      transform.Rotate(Vector3.up, shift);
    }
  }

  private void Update()
  {
    transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime);
  }
}
