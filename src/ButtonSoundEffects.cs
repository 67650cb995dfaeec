using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plays sounds when a button is hovered or pressed.
/// </summary>
[RequireComponent(typeof(EventTrigger))]
public class ButtonSoundEffects : MonoBehaviour
{
    EventTrigger eventTrigger;

    /// <summary>
    /// Called before the first frame
    /// </summary>
    void Start()
    {
        eventTrigger = GetComponent<EventTrigger>();
        eventTrigger.AddListener(EventTriggerType.PointerEnter, () => Audio.PlaySound(Audio.SoundEffect.ButtonHover));
        eventTrigger.AddListener(EventTriggerType.PointerDown, () => Audio.PlaySound(Audio.SoundEffect.ButtonPress));
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
