/*
 * Tints the button's child TextMeshPro label with selectedColor on select and defaultColor on
 * deselect. On select it also stores the button as its parent Menu's lastSelected and plays the
 * hover sound, each only when that menu enables it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Colours a menu button's text by selection and remembers it as its menu's last selected.
/// </summary>
public class ButtonFXHandler : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    [SerializeField] private Color defaultColor, selectedColor;

    public void setDefaultColor()
    {
        GetComponentInChildren<TextMeshProUGUI>().color = defaultColor;
    }

    public void setSelectedColor()
    {
        GetComponentInChildren<TextMeshProUGUI>().color = selectedColor;
    }

    public void OnSelect(BaseEventData eventData)
    {
        setSelectedColor();
        Menu menu = GetComponentInParent<Menu>();
        // A button outside any Menu only changes colour.
        if (menu == null) return;
        if (menu.enableSelect) menu.lastSelected = gameObject;
        if (menu.enableAudio) Audio.PlaySound(Audio.SoundEffect.ButtonHover);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        setDefaultColor();
    }
}
