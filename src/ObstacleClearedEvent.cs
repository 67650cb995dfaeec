/*
 * A UnityEvent passing an int and a Player, serializable for the inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class ObstacleClearedEvent : UnityEvent<int, Player> { }
