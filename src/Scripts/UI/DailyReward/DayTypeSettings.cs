/*
 * Asset mapping each day state to its colours and coin sprite. GetDaySettings returns the first
 * list entry with a matching state, or null if none matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Settings/DailyReward/DayTypeColorSettings", menuName = "Settings/DailyReward/DayTypeColorSettings")]
public class DayTypeSettings : ScriptableObject
{
    [SerializeField] private List<DayType> days;

    public DayType GetDaySettings(EDayType eDayType)
    {
        return this.days.Find(x => x.eDayType == eDayType);
    }
}

public enum EDayType
{
    Collected,
    Current,
    ToCollect
}

[Serializable]
public class DayType
{
    public EDayType eDayType;
    public Color dayMultiplierColor;
    public Color dayBackgroundColor;
    public Color dayNumberBackgroundColor;
    public Sprite dayCoinSprite;
}
