// Stand-in for BulletSharp (Bullet physics for .NET): the collision object, rigid body and contact manifold types the game's callbacks read.
using System;
using System.Collections.Generic;

namespace BulletSharp
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        StaticObject = 1,
        KinematicObject = 2,
        DisableSpuCollisionProcessing = 64
    }

    public class CollisionObject
    {
        public object UserObject { get; set; }

        public void Activate(bool forceActivation = false)
        {
        }

        public void UpdateDeactivation(float timeStep)
        {
        }
    }

    public class RigidBody : CollisionObject
    {
        public UnityEngine.Vector3 TotalForce { get; internal set; }

        public void ClearForces()
        {
            TotalForce = UnityEngine.Vector3.zero;
        }
    }

    public class ManifoldPoint
    {
        public BulletSharp.Math.BVector3 PositionWorldOnA;
        public BulletSharp.Math.BVector3 NormalWorldOnB;
        public float AppliedImpulse;
    }

    public class PersistentManifold
    {
        public CollisionObject Body0;
        public CollisionObject Body1;
        public List<ManifoldPoint> Contacts = new List<ManifoldPoint>();

        public PersistentManifold()
        {
        }

        public ManifoldPoint GetContactPoint(int index)
        {
            return Contacts[index];
        }
    }
}

namespace BulletSharp.Math
{
    // Named BVector3, not Vector3: src/Assets/Scripts/Bumper/BumperCar.cs imports both BulletSharp.Math and
    // UnityEngine and uses a bare Vector3, which would be ambiguous.
    public struct BVector3
    {
        public float X;
        public float Y;
        public float Z;

        public BVector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ", " + Z + ")";
        }
    }
}
