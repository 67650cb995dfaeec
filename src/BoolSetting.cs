/*
 * Persists an on/off preference as a PlayerPrefs integer keyed by the asset's name, and exposes it
 * as a bool.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Bool Setting", menuName = "Bool Setting")]
public class BoolSetting : Setting<int>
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

    public bool BoolValue
    {
        get {
            // Only a stored 1 counts as true; any other integer, such as 2, reads as false.
            return GetSavedSetting() == 1;
        }
        set
        {
            SetSavedSetting(value ? 1 : 0);
        }
    }

}
