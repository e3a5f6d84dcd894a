/*
 * Single-arrow gear gauge: rotates mainArrow from startAngle toward finishAngle as the gearbox
 * timer goes from 0 to 1, shows "GEAR: n/total", and sizes one boost zone from the switch window.
 * The player is serialized, so gearBox is read once in Start and four per-frame watchers drive the
 * arrow, label and zone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GearStateUI : MonoBehaviour
{
	[SerializeField] private PlayerCar player;
    [SerializeField] private Text gearLabel;
    [SerializeField] private Transform mainArrow;
    [SerializeField] private Transform tickStart;
    [SerializeField] private Transform tickFinish;
    [SerializeField] private Image boostZoneImage;

    [SerializeField] private float startAngle;
    [SerializeField] private float finishAngle;

    private GearBox gearBox;

    void Start()
    {
        gearBox = player.GearBoxCtrl;

        gearBox.ObserveEveryValueChanged(a => a.GearTimerNormalized).Subscribe(a =>
        {
            var angle = startAngle - a * (startAngle - finishAngle);
            mainArrow.localRotation = Quaternion.Euler(0, 0, angle);
        });

        gearBox.ObserveEveryValueChanged(a => a.CurrentGear).Subscribe(a =>
        {
            gearLabel.text = "GEAR: " + a + "/" + player.GearBoxCtrl.TotalGears;
        });

        gearBox.ObserveEveryValueChanged(a => a.SwitchTimeWindowTotal).Subscribe(a =>
        {
            AdjustZones();
        });

        gearBox.ObserveEveryValueChanged(a => a.TimeToSwitch).Subscribe(a =>
        {
            AdjustZones();
        });

        tickFinish.localEulerAngles = new Vector3(0, 0, finishAngle);
    }


    private void AdjustZones()
    {
        // Power curve over the switch window; window 0.5, TimeToSwitch 2, TimePower 2 gives
        // 0.4375.
        var perc = 1 - Mathf.Pow(1 - (gearBox.SwitchTimeWindowTotal / gearBox.TimeToSwitch), gearBox.TimePower);
        var relPerc = perc;

        // Example: start 90, finish -90, relPerc 0.25 gives angle 90 - 0.75 * 180 = -45 and
        // fillAmount 0.25 * 180 / 360 = 0.125.
        var angle = startAngle - (1 - relPerc) * (startAngle - finishAngle);
        var fill = (relPerc) * (startAngle - finishAngle) / 360f;
        boostZoneImage.fillAmount = fill;

        boostZoneImage.transform.eulerAngles = new Vector3(0, 0, angle);
    }
}
