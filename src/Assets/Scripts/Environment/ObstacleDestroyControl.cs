/*
 * Resets a pooled obstacle for placement and, once doCrash is set by a collision handler, plays a
 * hit sound and explodes the obstacle half a second later through the shared exploder. PlaceObject
 * is where the exploder reference is fetched, so it must run before Explode.
 */
using System.Collections.Generic;
using BulletUnity;
using Exploder;
using Exploder.Utils;
using UnityEngine;

public class ObstacleDestroyControl : MonoBehaviour
{
    public bool doCrash;
    private bool isCracked;

    [SerializeField]
    private float relativeHeight;

    [SerializeField]
    private List<GameObject> elements;

    [SerializeField]
    private BRigidBody bRigidBody;

    private ExploderObject exploder;

    public float PlaceRadius = 2f;

    void Start() {
    }

    public void PlaceObject()
    {
        if (exploder == null)
        {
            exploder = ExploderSingleton.Instance;
        }

        // All listed parts are switched back on each time the obstacle is placed again.
        elements.ForEach(a => a.SetActive(true));
        doCrash = false;

        bRigidBody.velocity = Vector3.zero;
        bRigidBody.angularVelocity = Vector3.zero;
        // The height is set relative to the parent, then the world position and rotation are
        // pushed into the physics body so the simulation matches the transform.
        bRigidBody.transform.localPosition = Vector3.up * relativeHeight;
        bRigidBody.transform.localRotation = Quaternion.identity;
        bRigidBody.SetPositionAndRotation(bRigidBody.transform.position, bRigidBody.transform.rotation);
    }

    void OnCrackCallback(float timeMS, ExploderObject.ExplosionState state)
    {
    }

    void LateUpdate()
    {
        if (doCrash)
        {
            // The flag is cleared first so that each time it is set, only one explosion is
            // scheduled.
            doCrash = false;
            SoundManager.CarHit(1f);
            Invoke("Explode", 0.5f);
        }
    }

    private void Explode()
    {
        exploder.ExplodeObject(this.gameObject, ExplodeCallback);
        SoundManager.ObstacleCrash();
    }

    void ExplodeCallback(float timeMS, ExploderObject.ExplosionState state)
    {
    }
}
