/*
 * Bullet collision callback that sets doCrash on its ObstacleDestroyControl when a contact
 * manifold reported at collision start involves a body whose name contains PlayerCar.
 */
using BulletSharp;
using BulletUnity;
using UnityEngine;

public class ObstaclesPhysicsCollisions : BCollisionCallbacksDefault
{
	[SerializeField]
	private ObstacleDestroyControl destroyControl;

	public override void Start()
	{
		base.Start();
	}

	private bool IsPlayerCar(BRigidBody body)
	{
		if (body == null)
			return false;

		// The player is identified by GameObject name, so renaming the car object stops crashes
		// from registering.
		return body.name.Contains("PlayerCar");
	}

	public override void BOnCollisionEnter(CollisionObject other, BCollisionCallbacksDefault.PersistentManifoldList manifoldList)
	{
		manifoldList.manifolds.ForEach(m =>
		{
			if(IsPlayerCar(m.Body0.UserObject as BRigidBody) || IsPlayerCar(m.Body1.UserObject as BRigidBody))
			{
				destroyControl.doCrash = true;
			}
		});
	}

	public override void OnFinishedVisitingManifolds()
	{
		base.OnFinishedVisitingManifolds();
	}
}
