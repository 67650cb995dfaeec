/*
 * Listens for key presses while the menu is open and passes every pressed key except Escape to
 * Hide; Escape is only logged.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class ButtonInputMenu : KeyInputMenu<ButtonInputMenu>
{
    public void OnGUI()
    {
        if (Event.current.isKey && Event.current.type == EventType.KeyDown)
        {
            if (Event.current.keyCode == KeyCode.Escape)
            {
                Debug.Log("ESC PRESSED");
            }
            else
            {
                Hide(Event.current.keyCode);
            }
        }
    }
}
