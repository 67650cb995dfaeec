/*
 * Joystick whose background appears where the pointer goes down, hides on release, and is dragged
 * along once the handle passes a threshold.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicJoystick : Joystick
{
	[SerializeField] private float moveThreshold = 1;

	public float MoveThreshold { get { return moveThreshold; } set { moveThreshold = Mathf.Abs(value); } }

	protected override void Start()
	{
		// Re-assigning through the property turns a negative inspector value into its absolute
		// value.
		MoveThreshold = moveThreshold;
		base.Start();
		background.gameObject.SetActive(false);
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		background.anchoredPosition = ScreenPointToAnchoredPosition(eventData.position);
		background.gameObject.SetActive(true);
		base.OnPointerDown(eventData);
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		background.gameObject.SetActive(false);
		base.OnPointerUp(eventData);
	}

	protected override void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
	{
		if (magnitude > moveThreshold)
		{
			// Only the excess past the threshold moves the background; with threshold 1 and
			// magnitude 1.5 it shifts 0.5 times the radius along the direction.
			Vector2 difference = normalised * (magnitude - moveThreshold) * radius;
			background.anchoredPosition += difference;
		}
		base.HandleInput(magnitude, normalised, radius, cam);
	}
}
