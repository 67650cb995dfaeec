/*
 * Keeps one instance that reapplies the display mode whenever the resolution or fullscreen setting
 * changes. Fullscreen uses the screen's current resolution; otherwise the chosen resolution is
 * used in a window. It does nothing on mobile.
 */
using UnityEngine;

public class SettingsManager : Singleton<SettingsManager>
{
	[SerializeField]
	public ResolutionSetting Resolution;

	[SerializeField]
	public BoolSetting IsFullscreen;

	public static Resolution[] AvailableResolutions => Screen.resolutions;

	private void Awake()
	{
		if (Singleton<SettingsManager>.Instance == null || Singleton<SettingsManager>.Instance == this)
		{
			Singleton<SettingsManager>.Instance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		Resolution.ValueChanged += UpdateResolution;
		IsFullscreen.ValueChanged += UpdateResolution;

		UpdateResolution();
	}

	/// <summary>
	/// Reads its values from the settings objects, not from the argument.
	/// </summary>
	private void UpdateResolution(int resolutionIndex = 0)
	{
		if (Game.IsMobile)
		{
			return;
		}
		if (IsFullscreen.BoolValue)
		{
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
			return;
		}
		// The fullscreen case has already returned, so this call is always windowed.
		Screen.SetResolution(Resolution.CurrentResolution.width, Resolution.CurrentResolution.height, IsFullscreen.BoolValue);
	}
}
