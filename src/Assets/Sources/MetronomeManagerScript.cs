/*
 * Holds the metronome's settings in one lazily made object: the first access to Instance loads
 * them from PlayerPrefs or falls back to the defaults below. SaveSettings writes the current
 * settings back under the same key.
 */
using System;
using Torvotor.Utils;
using UnityEngine;

/// <summary>
/// The metronome's saved settings.
/// </summary>
[Serializable]
public class MetronomeSettings
{
	public bool metronomeOnSettings;
	/// <summary>
	/// These initial values apply only when nothing was loaded; with a load, the stored fields are
	/// used.
	/// </summary>
	public bool beforemetOFFtap = true;
	public int metronomeTempo = 120;
	public float metronomeVolume = 1f;
	public int metronomeWhichSound;
	public int metronomeMetrumUp = 3;
	public int metronomeMetrumDown = 4;
	public Vector3 oldmetOFFposition;
}

/// <summary>
/// Keeps the metronome's settings and saves them in PlayerPrefs.
/// </summary>
public class MetronomeManagerScript
{
	private const string PREFS_KEY = "MetronomeSettings";

	private static MetronomeManagerScript instance;

	public MetronomeSettings settings;

	public static MetronomeManagerScript Instance
	{
		get
		{
			if (object.ReferenceEquals(instance, null))
			{
				instance = new MetronomeManagerScript();
				// The settings are loaded right when the manager is made, so settings is never
				// null after an Instance access.
				instance.settings = SerializationExtensions.LoadFromPlayerPrefs<MetronomeSettings>(PREFS_KEY) ?? new MetronomeSettings();
			}
			return instance;
		}
	}

	public void SaveSettings()
	{
		settings.SaveToPlayerPrefs(PREFS_KEY);
	}
}
