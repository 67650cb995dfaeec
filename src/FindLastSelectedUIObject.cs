/*
 * Except on mobile, puts the last selected object back whenever the event system's selection
 * becomes empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FindLastSelectedUIObject : MonoBehaviour
{
    GameObject lastSelectedObject;

    public void Awake()
    {
        // Until something is selected, the object it puts back is a new empty GameObject.
        lastSelectedObject = new GameObject();
    }

    public void Update()
    {
        if (Game.IsMobile)
            return;

        if (EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(lastSelectedObject);
        }
        else
        {
            lastSelectedObject = EventSystem.current.currentSelectedGameObject;
        }
    }
}
