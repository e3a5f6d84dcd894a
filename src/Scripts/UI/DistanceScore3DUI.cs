/*
 * Positions a finish-line marker in world space at the given distance along the forward axis,
 * raised by yOffset, and labels it with that distance.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistanceScore3DUI : MonoBehaviour
{
	[SerializeField] private Text labelDistance;
	[SerializeField] private RectTransform checkersImg;
	[SerializeField] private Animator animator;

	//on which meter line will be
	public void ShowFinishLine(int distance)
	{
		transform.position = Vector3.forward * distance + (Vector3.up * yOffset);
		labelDistance.text = distance.ToString();
		animator.SetTrigger("show");
	}
		
	public void PlaceFinishLine(int distance)
	{
		transform.position = Vector3.forward * distance + (Vector3.up * yOffset);
		labelDistance.text = distance.ToString();
		var size = checkersImg.sizeDelta;
		// PlaceFinishLine also sets the checkers image width to checkersWidth, whereas
		// ShowFinishLine fires the animator's "show" trigger instead.
		size.x = checkersWidth;
		checkersImg.sizeDelta = size;
	}
	[SerializeField] private float checkersWidth = 14f;
	[SerializeField] private float yOffset = 0.04f;

	private void Start()
	{
	}
}
