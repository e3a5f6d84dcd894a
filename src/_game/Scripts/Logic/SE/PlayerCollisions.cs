/*
 * Extends Bullet's default collision callbacks. It re-raises enter, stay and exit as events and
 * reports each new collision's first contact point as OnHitPoint, with the point on A, the normal
 * on B and the applied impulse. On the first ground contact after each Running start, it also
 * tames the landing: vertical speed is clamped to ±30, and forward z speed under 10 is raised to a
 * random 10–30.
 */
using UnityEngine;
using System;
using BulletUnity;
using BulletSharp;
using UniRx;

public class PlayerCollisions : BCollisionCallbacksDefault 
{
	public delegate void OnCollisionEnterBullet( CollisionObject other, PersistentManifoldList manifoldList );
	public delegate void OnCollisionStayBullet( CollisionObject other, PersistentManifoldList manifoldList );
	public delegate void OnCollisionExitBullet( CollisionObject other );

	public delegate void PlayerCollideEvent( Vector3 worldPos, Vector3 norm, float power );
	public event PlayerCollideEvent OnHitPoint;

	public event OnCollisionEnterBullet collisionEnterBullet;
	public event OnCollisionStayBullet collisionStayBullet;
	public event OnCollisionExitBullet collisionExitBullet;

	PlayerCar playerCar;
	/// <summary>
	/// True at start and set again whenever the state becomes Running. It is cleared after the
	/// first ground contact, so the landing correction runs once per run.
	/// </summary>
	bool firstContact;

	public void Awake()
	{
		OnHitPoint = delegate {};

		playerCar = GetComponent<PlayerCar>();
		playerCar.ObserveEveryValueChanged(a=>a.CurrentState).Subscribe(a=>{
			if(a == PlayerCar.State.Running)
			{
				firstContact = true;
			}
		});
		firstContact = true;
	}

	/// <summary>
	/// A contact counts as ground when either body is a BRigidBody named "BCollider". Other kinds
	/// of UserObject are ignored.
	/// </summary>
	bool IsGround(BulletSharp.PersistentManifold mp)
    {
		var t0 = mp.Body0.UserObject as BRigidBody;
		var t1 = mp.Body1.UserObject as BRigidBody;

		if((t0 != null && t0.name == "BCollider")
		|| (t1 != null && t1.name == "BCollider"))
		{
			return true;
		}

		return false;
	}

	public override void BOnCollisionEnter(CollisionObject other, PersistentManifoldList manifoldList)
	{
		// Only the first manifold's first contact is used, so at least one manifold with at least
		// one point is expected.
		var mp = manifoldList.manifolds [0];
		var cp = mp.GetContactPoint (0);

		OnHitPoint(cp.PositionWorldOnA.ToUnity(), cp.NormalWorldOnB.ToUnity(), cp.AppliedImpulse);

		if(collisionEnterBullet != null)
		{
			collisionEnterBullet(other, manifoldList);
		}

		if(IsGround(mp) && firstContact)
		{
			if(Application.isEditor)
			{
				Debug.LogWarning("Player hit ground: "+ playerCar.Body.velocity +" mag:"+ playerCar.Body.velocity.magnitude);
			}
			if(Mathf.Abs(playerCar.Body.velocity.y) > 30)
			{			
				var vel = playerCar.Body.velocity;
				// Only the vertical part is clamped. For example, a vy of -45 becomes -30, while x
				// and z are kept.
				vel.y = Mathf.Clamp(vel.y, -30, 30);

				if(Application.isEditor)
				{
					Debug.LogWarning("Apply verty to 20");
				}

				playerCar.Body.velocity = vel;
			}
			if(playerCar.Body.velocity.z < 10)
			{
				// A forward speed under 10 is replaced by a random value from 10 to 30, so the car
				// keeps moving after landing.
				float representedSpeed = UnityEngine.Random.Range(10f, 30f);
				var vel = playerCar.Body.velocity;
				vel.z = representedSpeed;

				if(Application.isEditor)
				{
					Debug.LogWarning(">>> apply hory to "+ representedSpeed);
				}

				playerCar.Body.velocity = vel;
			}

			firstContact = false;
		}
	}

    public override void BOnCollisionStay(CollisionObject other, PersistentManifoldList manifoldList)
    {
		if(collisionStayBullet != null)
		{
			collisionStayBullet(other, manifoldList);
		}
    }

    public override void BOnCollisionExit(CollisionObject other)
    {
		if(collisionExitBullet != null)
		{
			collisionExitBullet(other);
		}
    }

	public override void OnFinishedVisitingManifolds ()
	{
		base.OnFinishedVisitingManifolds ();
	}
}
