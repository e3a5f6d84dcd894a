/*
 * Base control wrapper. It sets a Selectable's interactable state and recolours its captions from
 * SelectableSettings. It also shows or hides the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectableUI : MonoBehaviour
{
	[SerializeField]
	protected	Selectable target;
	[SerializeField]
	protected	Text[]	targetCaptions;
	[SerializeField]
	protected	SelectableSettings			selectableSettings;
	
	/// <summary>
	/// The setter changes and recolours only when the value differs, so captions keep their scene
	/// colours until the first real change.
	/// </summary>
	public virtual bool Interactable
	{
		get { return target.interactable; } 
		set
		{
			if (target.interactable != value)
			{
				target.interactable = value;
				SwitchCaptionsState( value );
			}
		}
	}

	/// <summary>
	/// Calls SetActive only when the active state actually changes.
	/// </summary>
	public virtual bool Active {
		get { return gameObject.activeSelf; } 
		set
		{
			if (gameObject.activeSelf != value)
				gameObject.SetActive(value);
		}
	}
	 
	/// <summary>
	/// Applies the interactable or non-interactable colour to every caption.
	/// </summary>
	protected void	SwitchCaptionsState( bool value )
	{
		for ( int i = 0; i < targetCaptions.Length; ++i )
		{
			targetCaptions[i].color = value ? selectableSettings.textColors.interactable : selectableSettings.textColors.noninteractable;
		}
	}	
	
}
