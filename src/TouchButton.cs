/*
 * Turns a touch button into state that can be polled: IsDown while held, plus WasPressed and
 * WasReleased flags that last one frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public bool IsDown { get; private set; }
    public bool WasPressed { get; private set; }
    public bool WasReleased { get; private set; }

    public void OnPointerDown(PointerEventData eventData)
    {
        WasPressed = true;
        IsDown = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Sliding off clears IsDown but does not set WasReleased.
        IsDown = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        WasReleased = true;
        IsDown = false;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Flags set by pointer events stay set until this LateUpdate clears them.
        WasPressed = false;
        WasReleased = false;
    }


}
