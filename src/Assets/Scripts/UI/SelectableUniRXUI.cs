/*
 * Keeps a caption's colour in step with a Selectable's interactable flag. UniRx watches the flag
 * each frame and calls OnValueChanged on each change.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SelectableUniRXUI : MonoBehaviour
{
	[SerializeField]
	protected Selectable target;
	[SerializeField]
	protected Text		 targetCaption;
	[SerializeField]
	protected SelectableSettings selectableSettings;

	protected void Awake()
	{
		// The flag is polled every frame, and OnValueChanged is called when the flag changes.
		target.ObserveEveryValueChanged(x => x.interactable)
		.Subscribe(OnValueChanged);
	}

	/// <summary>
	/// Subclasses override this to restyle more than the caption.
	/// </summary>
	protected virtual void OnValueChanged(bool value)
	{
		targetCaption.color = value ? selectableSettings.textColors.interactable : selectableSettings.textColors.noninteractable;
	}
}
