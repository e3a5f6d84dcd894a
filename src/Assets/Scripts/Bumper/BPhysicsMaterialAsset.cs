/*
 * Holds a reusable set of physics surface values that BPhysicsMaterial copies onto a body.
 */
using UnityEngine;

public class BPhysicsMaterialAsset : ScriptableObject {
    public float LinearDamping;
    public float AngularDamping;
    public float Friction = 0.5f;
    public float RollingFriction = 0.5f;
    public float Restitution = 0.5f;
}
