// Stand-in for the joystick pack's base class, written from its callers FixedJoystick/FloatingJoystick/DynamicJoystick/JoystickPlayerExample.
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	[SerializeField] private float deadZone = 0;
	[SerializeField] protected RectTransform background;
	[SerializeField] private RectTransform handle;

	private Vector2 input = Vector2.zero;

	public float Horizontal => input.x;
	public float Vertical => input.y;

	protected virtual void Start()
	{
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		OnDrag(eventData);
	}

	/// <summary>
	/// Input is the drag's offset from the background's centre over its radius.
	/// </summary>
	public virtual void OnDrag(PointerEventData eventData)
	{
		Vector2 radius = background.sizeDelta / 2;
		input = (eventData.position - (Vector2)background.position) / radius;
		HandleInput(input.magnitude, input.normalized, radius, null);
		handle.anchoredPosition = input * radius;
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		input = Vector2.zero;
		handle.anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// Zero inside the dead zone, clamped to the unit circle outside it.
	/// </summary>
	protected virtual void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
	{
		if (magnitude > deadZone)
		{
			if (magnitude > 1) input = normalised;
		}
		else
		{
			input = Vector2.zero;
		}
	}

	/// <summary>
	/// Screen space is world space here, and the background is a child of this object.
	/// </summary>
	protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition)
	{
		return screenPosition - (Vector2)transform.position;
	}
}
