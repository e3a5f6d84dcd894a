/*
 * Drives a jet that may shadow the player's car while the car is high in the air. Start watches
 * PlayerProxy for the current car and for each change of its state, checked every Update frame;
 * when the car enters WaitForStop, a random roll either arms the jet or disables it. LateUpdate
 * moves an armed jet into Intercepting once the car climbs above minimalHeight and tracks an
 * offset point every frame. When the car drops back below that height, the jet enters Flyaway,
 * where a tween pushes it away and then hides it.
 */
using DG.Tweening;
using System;
using UniRx;
using UnityEngine;

public class AirplaneManager : MonoBehaviour
{
    public enum State
    {
        Undefined,
        Disabled,
        PreArmed,
        Intercepting,
        Flyaway
    }

    [SerializeField] private GameObject airPlaneObject;
    [SerializeField] private float minimalHeight = 100f;
    [SerializeField] private Vector3 pointOffset = new Vector3(-30, -10, 20);
    [SerializeField] private float lerpSpeedTrack = 1f / 6f;


    private PlayerCar currentPlayer;
    private Vector3 iVelocity;
    private State currentState;
    private Transform carTR;
    private Transform airPlaneTR;
    /// <summary>
    /// Squared distance of 4 units: beyond it the jet eases toward the target point, and within it
    /// the jet snaps onto the point.
    /// </summary>
    private float sqrD = 16;

    void Start()
    {
        airPlaneObject.SetActive(false);
        airPlaneTR = airPlaneObject.transform;
        PlayerProxy.Instance.CurrentPlayer.Subscribe(a =>
        {
            currentPlayer = a;
            if(currentPlayer != null)
            {
                // The subscription is tied to the car's GameObject, so it ends when that car is
                // destroyed.
                currentPlayer.ObserveEveryValueChanged(s => s.CurrentState, FrameCountType.Update, false)
                    .Subscribe(PlayerChangeState)
                    .AddTo(currentPlayer.gameObject);
                carTR = currentPlayer.transform;
            }           
        });
    }    

    private void PlayerChangeState(PlayerCar.State newState)
    {
        switch (newState)
        {
            case PlayerCar.State.WaitForStop:
                float rd = UnityEngine.Random.Range(0, 100f);
                // JetOnSky is read as a percentage: with a value of 30, a roll of 25.4 arms the
                // jet and a roll of 70.0 disables it.
                bool willOccur = rd <= GameSettings.Instance.JetOnSky;
                if (willOccur)
                    SetState(State.PreArmed);
                else
                    SetState(State.Disabled);
                break;
        }
    }

    private void SetState(State newState)
    {
        // A request for the state already held is ignored, so the Flyaway tween starts only once
        // each time that state is entered.
        if (currentState == newState)
            return;

        switch (newState)
        {
            case State.Intercepting:
                airPlaneObject.SetActive(true);
                break;
            case State.Flyaway:
                Vector3 ce = airPlaneTR.position;
                airPlaneTR.DOMoveZ(ce.z + 100, 3f).OnComplete(() =>
                {
                    SetState(State.Disabled);
                });
                break;
            case State.Disabled:
                airPlaneObject.SetActive(false);
                break;
        }

        currentState = newState;
    }

    private void LateUpdate()
    {
        switch (currentState)
        {          
            case State.PreArmed:
                if (carTR.position.y > minimalHeight)
                    SetState(State.Intercepting);
                break;
            case State.Intercepting:
                DoIntercepting();
                if (carTR.position.y < minimalHeight)
                    SetState(State.Flyaway);
                break;
        }
    }   

    private void DoIntercepting()
    {
        Vector3 point = carTR.position + pointOffset;
        float d = (airPlaneTR.position - point).sqrMagnitude;
        if (d > sqrD)
            airPlaneTR.position = Vector3.Lerp(airPlaneTR.position, point, lerpSpeedTrack * Time.smoothDeltaTime);
        else
            airPlaneTR.position = Vector3.Lerp(airPlaneTR.position, point, 1f);
    }
}
