/*
 * Drives the follow camera around the player car in one of three behaviours chosen by the current
 * Mode, and applies the chosen one every LateUpdate. The player arrives through a subscription in
 * Start. The car's booster events switch between Normal and Chase, while outside callers switch to
 * Idle and back. Each mode lerps position, look rotation and field of view toward targets taken
 * from a ModeConfig. Chase adds a shake offset and Idle adds a slowly wandering offset, both
 * written by DOTween into fields that the update methods read.
 */
using UnityEngine;
using UniRx;
using DG.Tweening;

public class CameraControl : MonoBehaviour {
    /// <summary>
    /// Per-mode tuning: position is the offset from the car, lookZoffset shifts the look target
    /// along world forward, and the dumper values scale the per-frame lerp factors for position,
    /// rotation and field of view.
    /// </summary>
    [System.Serializable]
    public class ModeConfig {
        public Vector3 position;
        public Vector3 euler;
        public float lookZoffset;
        public float dumper = 1f;
        public float rotDumper = 1f;
        public float fov = 58f;
        public float fovDumper = 5f;
        public float shakeAmplitude;
        public float shakeFreq;
    }
    [SerializeField]
    float idleRndMin = 1f;
    [SerializeField]
    float idleRndMax = 3f;
    [SerializeField]
    float idleRadius;
    public ModeConfig normalMode;
    public ModeConfig chaseMode;

    public enum Mode {
        Normal,
        Chase,
        Idle,
        Undefined
    }

    Vector3 shakeVec;
    GearBox gearBox;
    /// <summary>
    /// Starts as Undefined, for which LateUpdate does nothing, so the camera stays put until a mode
    /// is set.
    /// </summary>
    Mode mode = Mode.Undefined;
    Vector3 camSpeed;
    Vector3 carLastPosition;
    Vector3 idleLocalPos;
    PlayerCar player;
    Transform playerTr;
    Vector3 initialOffset;
    Transform camTr;
    Camera cam;
    Tweener idleTweener;

    void Awake() {
        cam = GetComponent<Camera>();
        camTr = GetComponent<Transform>();
        initialOffset = normalMode.position;
        camTr.rotation = Quaternion.Euler(normalMode.euler);
        idleTweener = null;
        // Mode is already Undefined here, so SetState returns at once without running any entry
        // action.
        SetState(Mode.Undefined);
    }

    void Start() {
        // AddTo ties the subscription's lifetime to this game object; null players are ignored.
        PlayerProxy.Instance.CurrentPlayer.Subscribe(a => {
            if(a != null) {
                SetupPlayer(a);
            }
        }).AddTo(this.gameObject);
    }

    /// <summary>
    /// Caches the car's gear box and transform; the update methods read playerTr, so they need a
    /// player set before any mode other than Undefined runs.
    /// </summary>
    void SetupPlayer(PlayerCar newPlayer) {
        player = newPlayer;
        gearBox = player.GearBoxCtrl;
        gearBox.OnBooster += GearBox_OnBooster;
        playerTr = player.GetComponent<Transform>();
        carLastPosition = playerTr.position;
    }

    public void SwitchToIdle() {
        SetState(Mode.Idle);
    }

    public void SwitchToNormal() {
        if(idleTweener != null) {
            idleTweener.Pause();
            idleTweener.Kill();
            idleTweener = null;
            // While this 3 second tween brings the idle offset back to zero, mode stays Idle, so
            // UpdateIdle keeps applying the shrinking offset; Normal is set only when the tween
            // finishes.
            DOTween.To(() => idleLocalPos, a => idleLocalPos = a, Vector3.zero, 3)
                .OnComplete(() => {
                    SetState(Mode.Normal);
                });
        } else {
            SetState(Mode.Normal);
        }
    }

    /// <summary>
    /// Any booster level above zero means Chase; zero or below goes to Normal, including from Idle.
    /// </summary>
    private void GearBox_OnBooster(int level) {
        if(level > 0) {
            SetState(Mode.Chase);
        } else {
            SetState(Mode.Normal);
        }
    }

    /// <summary>
    /// Ignores a request for the current mode, so repeated booster events do not restart the shake.
    /// Only Chase and Idle have entry actions.
    /// </summary>
    void SetState(Mode newMode) {
        if(newMode == mode) return;
        switch(newMode) {
            case Mode.Chase:
                // Shakes shakeVec for 100 seconds with strength 0.2, fading out; UpdateChase adds
                // it to the camera position.
                DOTween.Shake(() => shakeVec, a => shakeVec = a, 100, 0.2f, 2, 45, false, true);
                break;
            case Mode.Idle:
                SetupIdleFloater();
                break;
        }
        mode = newMode;
    }

    void SetupIdleFloater() {
        // Picks a random point within idleRadius and tweens the offset there over a random
        // duration between idleRndMin and idleRndMax; on completion it chains another leg while
        // the mode is still Idle.
        Vector3 dest = Random.insideUnitSphere * idleRadius;
        idleTweener = DOTween.To(() => idleLocalPos, a => idleLocalPos = a, dest, Random.Range(idleRndMin, idleRndMax)).SetEase(Ease.InOutSine);
        idleTweener.OnComplete(() => {
            idleTweener = null;
            if(mode == Mode.Idle) {
                SetupIdleFloater();
            }
        });
    }

    void LateUpdate() {
        switch(mode) {
            case Mode.Normal:
                UpdateNormal();
                break;
            case Mode.Chase:
                UpdateChase();
                break;
            case Mode.Idle:
                UpdateIdle();
                break;
        }
    }

    void UpdateIdle() {
        // The lerp factor is a fraction of the remaining gap per frame: with dumper 1 and a 0.02 s
        // frame, the camera covers 2% of the distance to the car offset.
        Vector3 pos = Vector3.Lerp(camTr.position, playerTr.position + normalMode.position, normalMode.dumper * Time.smoothDeltaTime);
        camTr.position = pos + idleLocalPos;
        Vector3 rotTarget = (playerTr.position + normalMode.lookZoffset * Vector3.forward) - camTr.position;
        Quaternion rot = Quaternion.LookRotation(rotTarget);
        camTr.localRotation = Quaternion.Lerp(camTr.localRotation, rot, normalMode.rotDumper * Time.smoothDeltaTime);
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, normalMode.fov, normalMode.fovDumper * Time.smoothDeltaTime);
        carLastPosition = playerTr.position;
    }

    void UpdateNormal() {
        camTr.position = Vector3.Lerp(camTr.position, playerTr.position + normalMode.position, normalMode.dumper * Time.smoothDeltaTime);
        Vector3 rotTarget = (playerTr.position + normalMode.lookZoffset * Vector3.forward) - camTr.position;
        Quaternion rot = Quaternion.LookRotation(rotTarget);
        camTr.localRotation = Quaternion.Lerp(camTr.localRotation, rot, normalMode.rotDumper * Time.smoothDeltaTime);
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, normalMode.fov, normalMode.fovDumper * Time.smoothDeltaTime);
        carLastPosition = playerTr.position;
    }

    void UpdateChase() {
        // Chase uses plain deltaTime instead of smoothDeltaTime. The shake is added after the
        // lerp, so it also becomes the starting point of the next frame's lerp.
        camTr.position = Vector3.Lerp(camTr.position, playerTr.position + chaseMode.position, chaseMode.dumper * Time.deltaTime) + shakeVec;
        Vector3 rotTarget = (playerTr.position + chaseMode.lookZoffset * Vector3.forward) - camTr.position;
        Quaternion rot = Quaternion.LookRotation(rotTarget);
        camTr.localRotation = Quaternion.Lerp(camTr.localRotation, rot, chaseMode.rotDumper * Time.deltaTime);
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, chaseMode.fov, chaseMode.fovDumper * Time.deltaTime);
    }

}
