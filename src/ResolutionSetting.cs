/*
 * Saves a resolution index in PlayerPrefs, clamped on both read and write to the settings
 * manager's resolution list.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Resolution Setting", menuName = "Resolution Setting")]
public class ResolutionSetting : Setting<int>
{
    protected override int GetSavedSetting()
    {
        var value = PlayerPrefs.GetInt(name, defaultValue);
        // With 5 available resolutions, a stored 9 reads as 4 and -1 reads as 0.
        value = Mathf.Clamp(value, 0, SettingsManager.AvailableResolutions.Length - 1);
        return value;
    }

    protected override void SetSavedSetting(int value)
    {
        value = Mathf.Clamp(value, 0, SettingsManager.AvailableResolutions.Length - 1);
        PlayerPrefs.SetInt(name, value);
        base.SetSavedSetting(value);
    }

    public Resolution CurrentResolution
    {
        get {
            // The index is then used with Screen.resolutions.
            return Screen.resolutions[GetSavedSetting()];
        }
    }

}
