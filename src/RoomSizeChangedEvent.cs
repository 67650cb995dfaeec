/*
 * A UnityEvent with one int argument, serializable for the inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class RoomSizeChangedEvent : UnityEvent<int> { }
