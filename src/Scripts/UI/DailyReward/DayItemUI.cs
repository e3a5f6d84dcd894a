/*
 * Draws one day cell of the daily-reward strip and plays its collect animation. SetupDay looks up
 * the colours and coin sprite for the day's state in DayTypeSettings and applies them, along with
 * the day's reward multiplier and its number. Collect replays three tweens set in the inspector
 * and stores a callback. OnCheckmarkAppeared hands the end of that animation back to the caller by
 * invoking the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class DayItemUI : MonoBehaviour
{
    [SerializeField] private Image dayBackground;
    [SerializeField] private Image dayNumberBackground;
    [SerializeField] private Image dayCoin;
    [SerializeField] private GameObject checkmark;
    [SerializeField] private Text dayMultiplierText;
    [SerializeField] private Text dayNumberText;

    [SerializeField] private DOTweenAnimation colorizeDayBackgroundTween;
    [SerializeField] private DOTweenAnimation colorizeDayNumberBackgroundTween;
    [SerializeField] private DOTweenAnimation checkmarkAppearTween;

    private Action onCollectAnimationFinishedCallback;

    private DayTypeSettings dayTypeSettings;

    public void SetupDay(EDayType dayType, DayTypeSettings dayTypeSettings, int dayNumber)
    {
        this.dayTypeSettings = dayTypeSettings;

        DayType daySettings = dayTypeSettings.GetDaySettings(dayType);

        // dayNumber is zero-based: it indexes DAILY_REWARD_COEFS directly and is shown plus one,
        // so day 0 reads "1".
        dayMultiplierText.text = $"x{Constants.DailyRewardConstants.DAILY_REWARD_COEFS[dayNumber]}";
        dayNumberText.text = $"{dayNumber + 1}";

        switch (dayType)
        {
            case EDayType.Collected:
                SetCollected(daySettings);
                break;
            case EDayType.Current:
                SetCurrentCollect(daySettings);
                break;
            case EDayType.ToCollect:
                SetNextToCollect(daySettings);
                break;
        }
    }

    public void Collect(Action onCollectAnimationFinished)
    {
        // Rewinding first resets each tween to its start, so a repeated Collect replays the
        // animation from the beginning rather than from its finished state.
        this.checkmarkAppearTween.DORewind();
        this.colorizeDayBackgroundTween.DORewind();
        this.colorizeDayNumberBackgroundTween.DORewind();

        this.onCollectAnimationFinishedCallback = onCollectAnimationFinished;
        // Zero scale hides the checkmark at the moment it is activated, leaving the appear tween
        // to bring it in.
        this.checkmark.transform.localScale = Vector3.zero;

        this.checkmark.SetActive(true);
        this.colorizeDayBackgroundTween.DOPlay();
        this.colorizeDayNumberBackgroundTween.DOPlay();
        this.checkmarkAppearTween.DOPlay();
    }

    public void OnCheckmarkAppeared()
    {
        // The callback is null until Collect has run, and in that case nothing happens.
        if (this.onCollectAnimationFinishedCallback != null)
        {
            onCollectAnimationFinishedCallback();
        }
    }

    /// <summary>
    /// The three setters differ only in the checkmark, which is shown for collected days and hidden
    /// otherwise. All other visuals come from the DayType passed in.
    /// </summary>
    private void SetCollected(DayType daySettings)
    {
        checkmark.SetActive(true);
        this.dayCoin.sprite = daySettings.dayCoinSprite;
        this.dayBackground.color = daySettings.dayBackgroundColor;
        this.dayMultiplierText.color = daySettings.dayMultiplierColor;
        this.dayNumberBackground.color = daySettings.dayNumberBackgroundColor;
    }
    private void SetCurrentCollect(DayType daySettings)
    {
        checkmark.SetActive(false);
        this.dayCoin.sprite = daySettings.dayCoinSprite;
        this.dayBackground.color = daySettings.dayBackgroundColor;
        this.dayMultiplierText.color = daySettings.dayMultiplierColor;
        this.dayNumberBackground.color = daySettings.dayNumberBackgroundColor;
    }
    private void SetNextToCollect(DayType daySettings)
    {
        checkmark.SetActive(false);
        this.dayCoin.sprite = daySettings.dayCoinSprite;
        this.dayBackground.color = daySettings.dayBackgroundColor;
        this.dayMultiplierText.color = daySettings.dayMultiplierColor;
        this.dayNumberBackground.color = daySettings.dayNumberBackgroundColor;
    }
}
