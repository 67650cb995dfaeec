using UnityEngine;

/// <summary>
/// Binds the next key to a KeybindSetting. Back closes it without binding.
/// </summary>
public abstract class KeyInputMenu<T> : Menu<T> where T : KeyInputMenu<T>
{
    private KeybindSetting setting;

    public static void Show(KeybindSetting setting)
    {
        Open();
        Instance.setting = setting;
    }

    public static void Hide(KeyCode key)
    {
        Instance.setting.Value = (int)key;
        Close();
    }

    public override void OnBackPressed()
    {
        Close();
    }
}
