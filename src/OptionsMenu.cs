using UnityEngine;

/// <summary>
/// The volume sliders are bound to their FloatSettings in the prefab.
/// </summary>
public class OptionsMenu : SimpleMenu<OptionsMenu>
{
    [SerializeField] private KeybindSetting jumpKey;

    public void OnControlsPressed()
    {
        ControlsDialogMenu.Show();
    }

    public void OnJumpKeyPressed()
    {
        ButtonInputMenu.Show(jumpKey);
    }
}
