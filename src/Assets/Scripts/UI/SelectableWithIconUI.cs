/*
 * Adds an icon to SelectableUI. On a real change of Interactable, the icon sprite is swapped along
 * with the caption colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectableWithIconUI : SelectableUI
{
	[SerializeField]private Image targetIcon;
	
	public override bool Interactable
	{
		get { return target.interactable; } 
		set
		{
			if (target.interactable != value)
			{
				target.interactable = value;
				SwitchCaptionsState( value );
				// The icon sprite is picked from the same settings asset as the caption colours.
				targetIcon.sprite = value ? selectableSettings.iconStates.interactable : selectableSettings.iconStates.noninteractable;
			}
		}
	}
	
	public override bool Active {
		get { return gameObject.activeSelf; } 
		set
		{
			if (gameObject.activeSelf != value)
				gameObject.SetActive(value);
		}
	}
}
