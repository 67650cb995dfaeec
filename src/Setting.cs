/*
 * Generic setting asset: reads and writes go through overridable storage hooks, and each write
 * raises ValueChanged after the subclass stores the value.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[ExecuteInEditMode]
public abstract class Setting<T> : SerializedScriptableObject
{
    [SerializeField, OnValueChanged("OnDefaultValueChanged",false)] protected T defaultValue;
    [SerializeField] public event System.Action<T> ValueChanged = delegate { };

    public T Value
    {
        get
        {
            return GetSavedSetting();
        }
        set
        {
            SetSavedSetting(value);
        }
    }

    protected virtual T GetSavedSetting()
    {
        return defaultValue;
    }

    protected virtual void SetSavedSetting(T newValue)
    {
        // Subclasses call this after saving, so listeners see the value already stored.
        ValueChanged(newValue);
    }

    public void ResetToDefault()
    {
        SetSavedSetting(defaultValue);
    }

    /// <summary>
    /// Editing the default in the inspector overwrites the saved value with it.
    /// </summary>
    protected void OnDefaultValueChanged()
    {
        Value = defaultValue;
    }
}
