/*
 * Persists a float preference in PlayerPrefs under the asset's name, using the default when
 * nothing is saved, and raises the change event after writing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Float Variable", menuName = "Float Variable")]
public class FloatSetting : Setting<float>
{
    protected override float GetSavedSetting()
    {
        return PlayerPrefs.GetFloat(name, defaultValue);
    }

    protected override void SetSavedSetting(float value)
    {
        PlayerPrefs.SetFloat(name, value);
        base.SetSavedSetting(value);
    }

}
