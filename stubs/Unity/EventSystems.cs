// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, event data, handlers, EventTrigger).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems;

public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
public interface IDragHandler { void OnDrag(PointerEventData eventData); }
public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }

public class BaseEventData
{
	public BaseEventData(EventSystem eventSystem) { }
}

public class PointerEventData : BaseEventData
{
	public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	public Vector2 position { get; set; }
}

public class EventSystem : MonoBehaviour
{
	static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
	public static EventSystem current => enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null;
	public GameObject currentSelectedGameObject { get; private set; }

	void OnEnable() { enabledSystems.Remove(this); enabledSystems.Add(this); }
	void OnDisable() => enabledSystems.Remove(this);

	public void SetSelectedGameObject(GameObject selected)
	{
		if (selected == currentSelectedGameObject) return;
		var data = new BaseEventData(this);
		EngineHost.Exec<IDeselectHandler>(currentSelectedGameObject, h => h.OnDeselect(data));
		currentSelectedGameObject = selected;
		EngineHost.Exec<ISelectHandler>(selected, h => h.OnSelect(data));
	}
}

/// <summary>
/// Only two of Unity's trigger types exist here, and EventTrigger answers only pointer enter and
/// pointer down, while Unity's EventTrigger answers every type.
/// </summary>
public enum EventTriggerType { PointerEnter = 0, PointerDown = 2 }

public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
	[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
	[Serializable]
	public class Entry
	{
		public EventTriggerType eventID;
		public TriggerEvent callback = new TriggerEvent();
	}

	public List<Entry> triggers = new List<Entry>();

	void Answer(EventTriggerType id, BaseEventData data)
	{
		foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data);
	}
	public virtual void OnPointerEnter(PointerEventData eventData) => Answer(EventTriggerType.PointerEnter, eventData);
	public virtual void OnPointerDown(PointerEventData eventData) => Answer(EventTriggerType.PointerDown, eventData);
}
