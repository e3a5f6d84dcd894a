/*
 * Provides the car's visual, sound and haptic feedback. In Awake it snapshots the local poses of
 * the break-apart parts under rootParts. DestroyCarEffect swaps the intact view for those parts
 * and blasts them apart, and ResetDestroyedCar restores the snapshots. Start wires gear box
 * booster and switch events, collision hit points and state changes. Skid trails, brake sounds and
 * hit damage react only while the car is in WaitForStop.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UniRx;
using BulletUnity;

/// <summary>
/// Awake fetches both of these components with GetComponent.
/// </summary>
[RequireComponent(typeof(PlayerCar))]
[RequireComponent(typeof(PlayerCollisions))]
public class PlayerCarEffects : MonoBehaviour
{
    [SerializeField]
    Transform rootParts;
    [SerializeField]
    Transform rootView;
    [SerializeField]
    ParticleSystem boostParticles;
    [SerializeField]
    ParticleSystem perfectBoostParticles;
    [SerializeField]
    Animator scale;
    [SerializeField]
    ParticleSystem explodeParticles;
    [SerializeField]
    ParticleSystem fireParticles;
    [SerializeField]
    ParticleSystem damageParticles;
    [SerializeField]
    ParticleSystem upgradeParticles;
    [SerializeField]
    float explosionForce;
    [SerializeField]
    float explosionRadius;
    [SerializeField]
    float explosionUpwards;
    [SerializeField]
    WorldMultiRayTriggers wheelsTrigger;
    [SerializeField]
    WorldMultiRayTriggers bodyTriggers;

    [SerializeField]
    GameObject SirenFlasher;

    /// <summary>
    /// Snapshot of one part's local pose. Reset restores it and makes the part's Rigidbody
    /// kinematic again. Both Reset and DestroyCarEffect dereference body, so each cached part needs
    /// a Rigidbody.
    /// </summary>
    public class CacheTransData
    {
        public Vector3 localPos;
        public Quaternion localRot;
        public Vector3 localScale;
        public Rigidbody body;
        public Transform transform;
        public CacheTransData (Transform t)
        {
            localPos = t.localPosition;
            localRot = t.localRotation;
            localScale = t.localScale;
            body = t.GetComponent<Rigidbody> ();
            transform = t;
        }
        public void Reset ()
        {
            transform.localPosition = localPos;
            transform.localRotation = localRot;
            transform.localScale = localScale;
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
            body.isKinematic = true;
        }
    }

    /// <summary>
    /// Child trail renderers, switched on only while the car is in WaitForStop.
    /// </summary>
    List<TrailRenderer> lights;

    GearBox gearBox;
    GameObject mainBodyPart;
    PlayerCollisions collisions;
    BRigidBody bRigidBody;
    Gradient ptGradNormal;
    Gradient ptGradPerfect;

    /// <summary>
    /// Keyed by part transform, so FillCache adds each part only once.
    /// </summary>
    Dictionary<Transform, CacheTransData> cachedObjects;
    PlayerCar player;

    void Awake ()
    {
        player = GetComponent<PlayerCar>();
        collisions = GetComponent<PlayerCollisions>();

        cachedObjects = new Dictionary<Transform, CacheTransData>();
        // The cache is filled before any explosion can move the parts, so the stored poses are the
        // authored ones.
        FillCache();

        // The car starts intact, with the whole-car view shown and the loose parts hidden.
        rootParts.gameObject.SetActive(false);
        rootView.gameObject.SetActive(true);

        bRigidBody = GetComponent<BRigidBody>();

        lights = new List<TrailRenderer>();
    }

    private void SetupGradients ()
    {
        ptGradPerfect = new Gradient();
        // Gradient for the level-2 boost. Alpha stays full until 0.77 of a particle's lifetime,
        // then fades to 0.
        ptGradPerfect.SetKeys(
          new GradientColorKey[] { 
              new GradientColorKey(new Color32(49, 96, 255, 255), 0f),
              new GradientColorKey(new Color32(158, 211, 255, 255), 0.2f),
              new GradientColorKey(new Color32(124, 110, 32, 255), 0.6f),
              new GradientColorKey(new Color32(0, 0, 0, 255), 1f) },
          new GradientAlphaKey[] { 
              new GradientAlphaKey(1f, 0f), 
              new GradientAlphaKey(1f, 0.77f),
              new GradientAlphaKey(0f, 1.0f) }
      );
        ptGradNormal = new Gradient();
        // Gradient for the other positive boost levels, with the same alpha fade as the level-2
        // gradient.
        ptGradNormal.SetKeys(
          new GradientColorKey[] { 
              new GradientColorKey(new Color32(255, 33, 33, 255), 0f),
              new GradientColorKey(new Color32(253, 223, 54, 255), 0.2f),
              new GradientColorKey(new Color32(124, 110, 32, 255), 0.6f),
              new GradientColorKey(new Color32(0, 0, 0, 255), 1f) },
          new GradientAlphaKey[] { 
              new GradientAlphaKey(1f, 0f), 
              new GradientAlphaKey(1f, 0.77f),
              new GradientAlphaKey(0f, 1.0f) }
      );
    }

    void Start ()
    {
        SetupGradients();

        gearBox = player.GearBoxCtrl;
        gearBox.OnSwitchGear += GearBox_OnSwitchGear;
        gearBox.OnBooster += GearBox_OnBooster;

        collisions.OnHitPoint += Collisions_OnHitPoint;

        // Trails are collected once and disabled until the state observer turns them on.
        var _lights = GetComponentsInChildren<TrailRenderer>();
        foreach(var i in _lights)
        {
            lights.Add(i);
            i.enabled = false;
        }


        collisions.collisionEnterBullet += OnCollisionEnterListener;
        collisions.collisionStayBullet += OnCollisionStayListener;
        collisions.collisionExitBullet += OnCollisionExitListener;

        // The state is polled each frame. Finished turns trails off and stops the brake and
        // scratch sounds, while WaitForStop turns trails on and gives a haptic pulse. AddTo ends
        // the subscription with this GameObject.
        player.ObserveEveryValueChanged(a=>a.CurrentState)
            .Subscribe(a=>{
                switch(a)
                {
                    case PlayerCar.State.Finished:
                        foreach(var i in lights)
                        {
                            i.enabled = false;
                        }
                        SoundManager.WheelBrakeStop(); 
                        SoundManager.CarScratchStop();
                        break;
                    case PlayerCar.State.WaitForStop:
                        foreach(var i in lights)
                        {
                            i.enabled = true;
                        }
                        TapticFeedback.GearSwitch();
                        break;
                    default:
                        break;
                }
        }).AddTo(this.gameObject);

        wheelsTrigger.OnStartTouching.AddListener(StartWheelsTouching);
        wheelsTrigger.OnFinishTouching.AddListener(StopWheelsTouching);

        bodyTriggers.OnStartTouching.AddListener(BodyTriggerStart);
        bodyTriggers.OnFinishTouching.AddListener(BodyTriggerStop);
    }

    void BodyTriggerStart()
    {
        SoundManager.CarScratchStart();
    }

    void BodyTriggerStop()
    {
        SoundManager.CarScratchStop();
    }

    public void StopWheelsTouching()
    {
        SoundManager.WheelBrakeStop();
    }

    public void StartWheelsTouching()
    {
        // The brake sound starts only during WaitForStop, but stopping is unconditional so a
        // running sound can always end.
        if(player.CurrentState != PlayerCar.State.WaitForStop)
        {
            return;
        }
        SoundManager.WheelBrakeStart();
    }

    void Update()
    {
        if(player.CurrentState != PlayerCar.State.WaitForStop)
        {
            return;
        }
        // While the car is in WaitForStop, every ray that is touching leaves a mark at its contact
        // point, and body contacts leave bigger marks than wheel contacts.
        foreach(var i in wheelsTrigger.castStatus)
        {
            if(i.IsTouching)
            {
                TrailMaker.Instance.AddTrail(i.touchObject, i.touchPosition);
            }
        }
        foreach(var i in bodyTriggers.castStatus)
        {
            if(i.IsTouching)
            {
                TrailMaker.Instance.AddBiggerTrail(i.touchObject, i.touchPosition);
            }
        }
    }

    public void OnCollisionEnterListener( BulletSharp.CollisionObject other, BCollisionCallbacksDefault.PersistentManifoldList manifoldList ) { 
        if(player.CurrentState != PlayerCar.State.WaitForStop)
        {
            return;
        }
    }

    public void OnCollisionStayListener( BulletSharp.CollisionObject other, BCollisionCallbacksDefault.PersistentManifoldList manifoldList )
    {
    }

    public void OnCollisionExitListener( BulletSharp.CollisionObject other )
    {
    }


    private void Collisions_OnHitPoint( Vector3 worldPos, Vector3 norm, float power )
    {
        if(player.CurrentState != PlayerCar.State.WaitForStop)
        {
            return;
        }

        // Damage is the impulse divided by 100 and truncated, so impulses under 100 produce
        // nothing. For example, power 250 gives damage 2, volume 0.67, 2 particles and a random
        // spin of up to 1.0.
        int damage = (int)(power / 100);
        if(damage > 0)
        {
            SoundManager.CarHit(Mathf.Clamp01(damage / 3f));

            damageParticles.transform.position = worldPos;
            damageParticles.transform.forward = norm;
            damageParticles.Emit(damage);

            // Angular velocity is replaced rather than added to, so every hit sets a fresh random
            // tumble.
            player.Body.angularVelocity = UnityEngine.Random.insideUnitSphere * power * 0.004f;

            TapticFeedback.CollisionHit(damage);
        }
    }

    void GearBox_OnBooster(int level)
    {
        // Level 2 gives faster particles with the perfect gradient and extra particles. Other
        // positive levels use the normal look, and 0 or less stops emission while letting live
        // particles fade.
        if(level > 0)
        {
            boostParticles.Play(true);
            if(level == 2)
            {
                const float speed = 30f;
                var tmpMain = boostParticles.main;
                tmpMain.startSpeed = speed;

                var tmpColOL = boostParticles.colorOverLifetime;
                tmpColOL.color = ptGradPerfect;

                perfectBoostParticles.Play(true);
            }
            else
            {
                const float speed = 20f;
                var tmpMain = boostParticles.main;
                tmpMain.startSpeed = speed;

                var tmpColOL = boostParticles.colorOverLifetime;
                tmpColOL.color = ptGradNormal;
            }
        }
        else
        {
            boostParticles.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            if(perfectBoostParticles.isPlaying)
            {
                perfectBoostParticles.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
        }
    }

    void OnDestroy()
    {
        if(null != gearBox)
        {
            gearBox.OnSwitchGear -= GearBox_OnSwitchGear;
        }
        if(null != collisions)
        {
            collisions.collisionEnterBullet -= OnCollisionEnterListener;
            collisions.collisionStayBullet -= OnCollisionStayListener;
            collisions.collisionExitBullet -= OnCollisionExitListener;
        }
    }

    void GearBox_OnSwitchGear (bool boost)
    {
        TapticFeedback.GearSwitch();
    }

    void FillCache ()
    {

        // Only direct children of rootParts are visited. The child named "body" becomes
        // mainBodyPart, which DestroyCarEffect needs.
        foreach(Transform i in rootParts)
        {
            if(cachedObjects.ContainsKey(i))
            {
                continue;
            }

            if(i.name.Equals("body"))
            {
                mainBodyPart = i.gameObject;
            }

            var _cache = new CacheTransData(i);
            cachedObjects.Add(i, _cache);
        }
    }

    public void PlayUpgradeEffect ()
    {
        SoundManager.Upgrade();
        if(upgradeParticles.isPlaying)
        {
            // If the effect is already playing, the first burst's maximum count is emitted again
            // and playback is rewound, so each upgrade shows a full burst. This needs at least one
            // burst.
            upgradeParticles.Emit(upgradeParticles.emission.GetBurst(0).maxCount);
            upgradeParticles.time = 0f;
        }
        else
        {
            upgradeParticles.Play(true);
        }
        // Restarts the "Scale" state from time 0 on the base layer.
        scale.Play("Scale", scale.GetLayerIndex("Base Layer"), 0);
    }

    /// <summary>
    /// Coroutine, so it must be run with StartCoroutine. The static and kinematic flags take the
    /// Bullet body out of dynamic simulation while the loose parts fly.
    /// </summary>
    public IEnumerator DestroyCarEffect ()
    {
        bRigidBody.collisionFlags = BulletSharp.CollisionFlags.StaticObject | BulletSharp.CollisionFlags.KinematicObject | BulletSharp.CollisionFlags.DisableSpuCollisionProcessing;
        TapticFeedback.CarCrash();

        explodeParticles.Play(true);
        fireParticles.Play(true);

        rootView.gameObject.SetActive(false);
        rootParts.gameObject.SetActive(true);
        mainBodyPart.SetActive(true);

        foreach(var i in cachedObjects.Values)
        {
            i.body.isKinematic = false;
            // Every part becomes non-kinematic and receives an explosion impulse centred on the
            // car.
            i.body.AddExplosionForce(explosionForce, transform.position, explosionRadius, explosionUpwards, ForceMode.Impulse);
        }

        // One second later a second explosion and haptic pulse play, the fire stops and the main
        // body part is hidden.
        yield return new WaitForSeconds(1);
        TapticFeedback.CarCrash();
        explodeParticles.Play(true);
        fireParticles.Stop(true);
        mainBodyPart.SetActive(false);
    }

    public void ResetDestroyedCar ()
    {
        // Clearing the flags makes the Bullet body dynamic again, and each part is returned to its
        // cached pose and made kinematic.
        bRigidBody.collisionFlags = BulletSharp.CollisionFlags.None;
        explodeParticles.Stop();

        rootView.gameObject.SetActive(true);
        rootParts.gameObject.SetActive(false);

        foreach(var i in cachedObjects.Values)
        {
            i.Reset();
        }
    }
}
