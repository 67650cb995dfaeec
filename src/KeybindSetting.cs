using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Keybinding setting that allows access across scenes.
/// </summary>
[CreateAssetMenu(fileName = "New Keybinding Variable", menuName = "Keybind Variable")]
public class KeybindSetting : Setting<int>
{
    protected override int GetSavedSetting()
    {
        return PlayerPrefs.GetInt(name, defaultValue);
    }

    protected override void SetSavedSetting(int value)
    {
        PlayerPrefs.SetInt(name, value);
        base.SetSavedSetting(value);
    }

    /// <summary>
    /// Returns the value as a keycode.
    /// </summary>
    public KeyCode getKeyCode()
    {
        return (KeyCode)Value;
    }

}
