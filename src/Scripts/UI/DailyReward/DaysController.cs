/*
 * Drives the row of day cells: cells before the given day are set up as collected, that day as
 * current and later ones as still to collect. Collect animates a single cell.
 */
using System;
using UnityEngine;

public class DaysController : MonoBehaviour
{
    [SerializeField] private DayItemUI[] days;
    [SerializeField] private DayTypeSettings daySettings;

    public void SetCurrentDayToCollect(int dayNumber)
    {
        EDayType currDayType = EDayType.Collected;
        for (int i = 0; i < days.Length; ++i)
        {
            if (i == dayNumber)
                currDayType = EDayType.Current;
            else if (i > dayNumber)
                currDayType = EDayType.ToCollect;

            days[i].SetupDay(currDayType, daySettings, i);
        }
    }

    public void Collect(int currDay, Action onCollectAnimationFinished)
    {
        days[currDay].Collect(onCollectAnimationFinished);
    }
}
