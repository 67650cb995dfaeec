// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, Button, Slider) and TMPro.TextMeshProUGUI.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>
		/// Does nothing here; Unity sizes the RectTransform to the sprite.
		/// </summary>
		public void SetNativeSize() { }
	}

	public class Selectable : MonoBehaviour, IPointerDownHandler
	{
		public void OnPointerDown(PointerEventData eventData) => EventSystem.current?.SetSelectedGameObject(gameObject);
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// Fires here without Unity's active and interactable checks.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		[SerializeField] float m_Value;
		public float value
		{
			get => m_Value;
			set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); }
		}
	}
}

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.UI.Graphic
	{
		public string text = "";
	}
}
