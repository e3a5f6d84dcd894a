/*
 * Shared asset holding caption colours and icon sprites for the interactable and non-interactable
 * states of buttons.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Settings/SelectableSettings", menuName = "Settings/SelectableSettings")]
public class SelectableSettings : ScriptableObject
{
	[Serializable]
	public  struct TextStateColors
	{
		public	Color	interactable;
		public	Color	noninteractable;
	}
	
	[Serializable]
	public  	class	IconStates
	{
		public	Sprite	interactable;
		public	Sprite	noninteractable;
	}
	
	
	public	TextStateColors			textColors;
	public	IconStates				iconStates;
}
