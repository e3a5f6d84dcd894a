/*
 * Draws a circular gear-shift gauge: a green fill and tick follow the gearbox's normalized timer,
 * while boost and super-boost zones are sized from the switch window. Start colours the zone and
 * tutorial images, then subscribes to the current player from PlayerProxy. Each non-null player
 * gets per-frame watchers on GearBox fields that are disposed with that player's object.
 * AdjustZones reruns whenever SwitchTimeWindowTotal or TimeToSwitch changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GearState2UI : MonoBehaviour
{
    [SerializeField] private Text gearLabel;
    [SerializeField] private Image greenZone;
    [SerializeField] private Transform tickStart;
    [SerializeField] private Transform tickFinish;
    [SerializeField] private Transform tickSuperFinish;
    [SerializeField] private Transform tickGreenFinish;
    [SerializeField] private Image boostZoneImage;
    [SerializeField] private Image superBoostZoneImage;

    [SerializeField] private float startAngle;
    [SerializeField] private float finishAngle;

    [SerializeField] public Color32 greenZoneColor;
    [SerializeField] public Color32 boostZoneColor;
    [SerializeField] public Color32 superBoostZoneColor;

    [SerializeField] private Image tutorGreenZoneImage;
    [SerializeField] private Image tutorBoostZoneImage;
    [SerializeField] private Image tutorSuperBoostZoneImage;

    private GearBox gearBox;

    private PlayerCar player;

    void Start()
    {
      ColorizeGear();
        // AddTo(gameObject) ends this subscription when the gauge object is destroyed.
        PlayerProxy.Instance.CurrentPlayer.Subscribe(a =>
        {
            SetupUI(a);
            return;
        }).AddTo(gameObject);
    }

    public void ColorizeGear()
    {
      if(greenZone !=null)greenZone.color = greenZoneColor;
      if(boostZoneImage !=null)boostZoneImage.color = boostZoneColor;
      if(superBoostZoneImage !=null)superBoostZoneImage.color = superBoostZoneColor;
      if(tutorGreenZoneImage !=null)tutorGreenZoneImage.color = greenZoneColor;
      if(tutorBoostZoneImage !=null)tutorBoostZoneImage.color = boostZoneColor;
      if(tutorSuperBoostZoneImage !=null)tutorSuperBoostZoneImage.color = superBoostZoneColor;
    }

    private void SetupUI(PlayerCar newPlayer)
    {
        if (newPlayer == null)
            return;
        player = newPlayer;

        gearBox = player.GearBoxCtrl;

        gearBox.ObserveEveryValueChanged(a => a.GearTimerNormalized).Subscribe(a =>
        {
            // Example: startAngle 90, finishAngle -90, timer 0.5 gives angle 0 and fillAmount 0.5
            // * 180 / 360 = 0.25, half of the 180-degree arc.
            var angle = startAngle - a * (startAngle - finishAngle);
            greenZone.fillAmount = a * ((startAngle - finishAngle) / 360f);
            tickGreenFinish.localRotation = Quaternion.Euler(0, 0, angle);
        }).AddTo(player);

        gearBox.ObserveEveryValueChanged(a => a.CurrentGear).Subscribe(a =>
        {
            // Produces text such as "3/5" from the current gear and TotalGears.
            gearLabel.text = a + "/" + player.GearBoxCtrl.TotalGears;
        }).AddTo(player);

        tickStart.localEulerAngles = new Vector3(0, 0, startAngle);

        gearBox.ObserveEveryValueChanged(a => a.SwitchTimeWindowTotal).Subscribe(a =>
        {
            AdjustZones();
        }).AddTo(player);

        gearBox.ObserveEveryValueChanged(a => a.TimeToSwitch).Subscribe(a =>
        {
            AdjustZones();
        }).AddTo(player);

        tickFinish.localEulerAngles = new Vector3(0, 0, finishAngle);
        tickSuperFinish.localEulerAngles = new Vector3(0, 0, finishAngle);
    }


    private void AdjustZones()
    {
        float perc;
        float relPerc;

        // Maps the switch window to a fraction of the arc on a power curve; window 0.5,
        // TimeToSwitch 2, TimePower 2 gives 1 - (1 - 0.25)^2 = 0.4375.
        perc = 1 - Mathf.Pow(1 - (gearBox.SwitchTimeWindowTotal / gearBox.TimeToSwitch), gearBox.TimePower);
        relPerc = perc;

        var fill = (relPerc) * (startAngle - finishAngle) / 360f;
        boostZoneImage.fillAmount = fill;
        // Uses world-space eulerAngles, unlike the ticks' localEulerAngles, to pin the zone at
        // finishAngle.
        boostZoneImage.transform.eulerAngles = new Vector3(0,0, finishAngle);

        // Same curve with the window multiplied by SwitchTimePerfect, so the super-boost zone
        // scales with that factor.
        perc = 1 - Mathf.Pow(1 - (gearBox.SwitchTimeWindowTotal*gearBox.SwitchTimePerfect / gearBox.TimeToSwitch), gearBox.TimePower);
        relPerc = perc;
        var superFill = relPerc * (startAngle - finishAngle) / 360f;
        superBoostZoneImage.fillAmount = superFill;
        superBoostZoneImage.transform.eulerAngles = new Vector3(0, 0, finishAngle);
    }
}
