/*
 * Copies friction, rolling friction, restitution and damping from an assigned
 * BPhysicsMaterialAsset onto the BRigidBody on the same object, once, at Start.
 */
using BulletUnity;
using UnityEngine;

[RequireComponent(typeof(BRigidBody))]
public class BPhysicsMaterial : MonoBehaviour
{
	public BPhysicsMaterialAsset material;
	private BRigidBody bRigidBody;

	private void Awake()
	{
		bRigidBody = GetComponent<BRigidBody>();
	}

	/// <summary>
	/// Runs after Awake has cached the body, so the reference is set before values are copied.
	/// </summary>
	void Start()
    {
		ApplyMaterial();
    }

	private void ApplyMaterial()
	{
		bRigidBody.friction = material.Friction;
		bRigidBody.rollingFriction = material.RollingFriction;
		bRigidBody.restitution = material.Restitution;
		bRigidBody.linearDamping = material.LinearDamping;
		bRigidBody.angularDamping = material.AngularDamping;
	}
}
