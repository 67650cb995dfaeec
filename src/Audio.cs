/*
 * Plays background music and one-shot sound effects through two AudioSources on a single
 * persistent instance. The static PlayMusic and PlaySound calls forward to that instance and do
 * nothing when none exists. Each source's volume is the master setting times its own channel
 * setting, recomputed whenever any of the three changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class Audio : SerializedMonoBehaviour
{
	public enum MusicTrack { Menu, Game }
	public enum SoundEffect { ButtonHover, ButtonPress, Cancel, Crash, Die, Echo, EffectActivated, EffectQueued, Win, Jump }

	private static Audio instance;

	[Header("Sources")]
	[SerializeField] private AudioSource soundSource;
	[SerializeField] private AudioSource musicSource;
	[Header("Assets")]
	[SerializeField] private Dictionary<MusicTrack, AudioClip> musicTracks;
	[SerializeField] private Dictionary<SoundEffect, AudioClip> soundEffects;
	[Header("Settings")]
	[SerializeField] private FloatSetting masterVolume;
	[SerializeField] private FloatSetting musicVolume;
	[SerializeField] private FloatSetting soundVolume;

	public static void PlayMusic(MusicTrack musicTrack)
	{
		if (instance == null) return;
		instance.PlayMusicDirect(musicTrack);
	}

	public static void PlaySound(SoundEffect soundEffect)
	{
		if (instance == null) return;
		instance.PlaySoundDirect(soundEffect);
	}

	private void Awake()
	{
		// A second copy removes itself, using DestroyImmediate outside play mode because Destroy
		// is not allowed there.
		if (instance != null && instance != this)
		{
			if (Application.isPlaying) { Destroy(gameObject); }
			else { DestroyImmediate(gameObject); }
			return;
		}
		instance = this;

		if (Application.isPlaying) { DontDestroyOnLoad(gameObject); }
		AddSettingListeners();
		VolumeSettingChanged();
	}

	private void AddSettingListeners()
	{
		masterVolume.ValueChanged += VolumeSettingChanged;
		musicVolume.ValueChanged += VolumeSettingChanged;
		soundVolume.ValueChanged += VolumeSettingChanged;
	}

	/// <summary>
	/// The argument is ignored and defaults to zero so Awake can call this directly; master 0.5 and
	/// music 0.8 give a music volume of 0.4.
	/// </summary>
	private void VolumeSettingChanged(float newVolume = 0f)
	{
		musicSource.volume = masterVolume.Value * musicVolume.Value;
		soundSource.volume = masterVolume.Value * soundVolume.Value;
	}

	public void PlayMusicDirect(MusicTrack musicTrack)
	{
		musicSource.Stop();
		// Throws KeyNotFoundException if the track has no clip; stopping first means even the same
		// track restarts from the beginning.
		musicSource.clip = instance.musicTracks[musicTrack];
		musicSource.Play();
	}

	public void PlaySoundDirect(SoundEffect soundEffect)
	{
		soundSource.PlayOneShot(instance.soundEffects[soundEffect]);
	}

	private void Update()
	{
		
	}
}
