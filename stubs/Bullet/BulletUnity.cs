// Stand-in for BulletUnity (Bullet physics components for Unity): BRigidBody moved each frame by a hidden physics
// runner (gravity, added forces, velocity and angular velocity, linear/angular factors; no collision detection).
using System.Collections.Generic;
using BulletSharp;
using UnityEngine;

namespace BulletUnity
{
    public static class BSExtensionMethods2
    {
        public static UnityEngine.Vector3 ToUnity(this BulletSharp.Math.BVector3 v)
        {
            return new UnityEngine.Vector3(v.X, v.Y, v.Z);
        }
    }

    public class BRigidBody : MonoBehaviour
    {
        public static readonly UnityEngine.Vector3 Gravity = new UnityEngine.Vector3(0f, -9.81f, 0f);

        [SerializeField] protected CollisionFlags _collisionFlags = CollisionFlags.None;
        [SerializeField] protected UnityEngine.Vector3 _linearFactor = UnityEngine.Vector3.one;
        [SerializeField] protected UnityEngine.Vector3 _angularFactor = UnityEngine.Vector3.one;
        [SerializeField] protected float _mass = 1f;
        [SerializeField] protected float _friction = 0.5f;
        [SerializeField] protected float _rollingFriction;
        [SerializeField] protected float _restitution;
        [SerializeField] protected float _linearDamping;
        [SerializeField] protected float _angularDamping;

        private RigidBody rigidBody;

        public UnityEngine.Vector3 velocity { get; set; }
        public UnityEngine.Vector3 angularVelocity { get; set; }

        public CollisionFlags collisionFlags { get { return _collisionFlags; } set { _collisionFlags = value; } }
        public UnityEngine.Vector3 linearFactor { get { return _linearFactor; } set { _linearFactor = value; } }
        public UnityEngine.Vector3 angularFactor { get { return _angularFactor; } set { _angularFactor = value; } }
        public float friction { get { return _friction; } set { _friction = value; } }
        public float rollingFriction { get { return _rollingFriction; } set { _rollingFriction = value; } }
        public float restitution { get { return _restitution; } set { _restitution = value; } }
        public float linearDamping { get { return _linearDamping; } set { _linearDamping = value; } }
        public float angularDamping { get { return _angularDamping; } set { _angularDamping = value; } }

        public RigidBody RigidBody
        {
            get
            {
                if (rigidBody == null)
                {
                    rigidBody = new RigidBody { UserObject = this };
                }
                return rigidBody;
            }
        }

        public void AddForce(UnityEngine.Vector3 force)
        {
            RigidBody.TotalForce += force;
        }

        public void SetPositionAndRotation(UnityEngine.Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
        }

        protected virtual void Awake()
        {
            BPhysicsRunner.Register(this);
        }

        protected virtual void OnDestroy()
        {
            BPhysicsRunner.Unregister(this);
        }

        /// <summary>
        /// Friction, rolling friction, restitution and damping are stored but never read here, and
        /// mass only divides the added force; in Bullet, damping slows a body each step, and
        /// friction and restitution shape contact responses.
        /// </summary>
        internal void Step(float dt)
        {
            if ((_collisionFlags & (CollisionFlags.StaticObject | CollisionFlags.KinematicObject)) == 0)
            {
                var accel = Gravity + RigidBody.TotalForce / (_mass > 0f ? _mass : 1f);
                velocity += UnityEngine.Vector3.Scale(accel, _linearFactor) * dt;
                transform.position += UnityEngine.Vector3.Scale(velocity, _linearFactor) * dt;
                var w = UnityEngine.Vector3.Scale(angularVelocity, _angularFactor);
                float angle = w.magnitude * dt;
                if (angle > 0f)
                {
                    transform.rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, w.normalized) * transform.rotation;
                }
            }
            RigidBody.ClearForces();
        }
    }

    public class BPhysicsRunner : MonoBehaviour
    {
        private static BPhysicsRunner instance;
        private static readonly List<BRigidBody> bodies = new List<BRigidBody>();

        internal static void Register(BRigidBody body)
        {
            if (instance == null)
            {
                var go = new GameObject("BPhysicsRunner");
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<BPhysicsRunner>();
            }
            bodies.Add(body);
        }

        internal static void Unregister(BRigidBody body)
        {
            bodies.Remove(body);
        }

        /// <summary>
        /// Steps once per Update with the frame's deltaTime, unlike Bullet's stepSimulation, which
        /// advances in fixed internal substeps.
        /// </summary>
        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (var body in bodies.ToArray())
            {
                if (body != null && body.gameObject.activeInHierarchy)
                {
                    body.Step(dt);
                }
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                bodies.Clear();
            }
        }
    }

    public class BCollisionCallbacksDefault : MonoBehaviour
    {
        public class PersistentManifoldList
        {
            public List<PersistentManifold> manifolds = new List<PersistentManifold>();
        }

        public virtual void Start()
        {
        }

        /// <summary>
        /// These callbacks have empty bodies and nothing in this stub calls them, whereas
        /// BulletUnity raises them for the object's contacts.
        /// </summary>
        public virtual void BOnCollisionEnter(CollisionObject other, PersistentManifoldList manifoldList)
        {
        }

        public virtual void BOnCollisionStay(CollisionObject other, PersistentManifoldList manifoldList)
        {
        }

        public virtual void BOnCollisionExit(CollisionObject other)
        {
        }

        public virtual void OnFinishedVisitingManifolds()
        {
        }
    }

    /// <summary>
    /// Empty here, whereas BulletUnity's BBoxShape defines a box collision shape.
    /// </summary>
    public class BBoxShape : MonoBehaviour
    {
    }
}
