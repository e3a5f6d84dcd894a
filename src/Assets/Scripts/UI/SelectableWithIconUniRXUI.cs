/// <summary>
/// Adds an icon to the observed selectable. On each observed interactable change, the caption
/// colour and icon sprite are restyled together.
/// </summary>
public class SelectableWithIconUniRXUI : SelectableUniRXUI
{
	[UnityEngine.SerializeField]
    protected UnityEngine.UI.Image targetIcon;

    protected override void OnValueChanged(bool value)
	{
		targetCaption.color = value ? selectableSettings.textColors.interactable : selectableSettings.textColors.noninteractable;
		targetIcon.sprite = value ? selectableSettings.iconStates.interactable : selectableSettings.iconStates.noninteractable;
	}
}
