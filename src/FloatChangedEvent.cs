/*
 * A UnityEvent with one float argument, serializable for the inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class FloatChangedEvent : UnityEvent<float> { }
