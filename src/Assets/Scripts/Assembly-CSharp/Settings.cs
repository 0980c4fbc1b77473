/*
 * Holds the player's preferences as one serializable object stored under the PlayerPrefs key
 * "Settings". Instance loads it on first read; when the load returns null it creates defaults and
 * saves them at once, and later reads reuse that same object. KeyboardVolume keeps its own level
 * clamped to 0..1 and reports it scaled by GlobalVolume.
 */
using UnityEngine;
using Torvotor.Utils;

[System.Serializable]
public class Settings
{    
    public enum Languages { English };
    public enum OctavesNames { C_D, Do_Re };
    public enum SettingsPositions { GlobalVolume, KeyboardVolume, None };
    private const string PREFS_KEY = "Settings";    

    public int gameAdsCounter = 0;
    public bool IsShowedOctaves = false;
    public bool IsAutoKeyboardResize;
    public bool IsMetronomeOn = true;
    public bool IsMusicOn = true;    
    public bool AdsInit = false;
    public bool GSModeChooseTutorial = true;
    public bool GSSongChooseTutorial = true;
    public bool GSMainGameTutorial = true;
    public bool MainMenuTutorial = true;
    public bool ScoresTutorial = true;

    [Range(0f, 1f)]
    public float GlobalVolume = 1f;
    [Range(1, 52)]
    public int keysLenghtOnScreen = 14;

    public Languages Language;
    public OctavesNames CurrentOctavesName;

    private float keyboardVolume = 1f;

    private static Settings instance;

    public static Settings Instance
    {
        get
        {
            if(ReferenceEquals(instance, null))
            {
                instance = SerializationExtensions.LoadFromPlayerPrefs<Settings>(PREFS_KEY);
                if(instance == null)
                {
                    instance = new Settings();
                    instance.Save();
                }
            }
            return instance;
        }
    }

    public Settings()
    {
        
    }

    public float KeyboardVolume
    {
        get
        {
            // The stored level is multiplied on read: setting 0.5 with GlobalVolume 0.4 reads back
            // 0.2, and setting 1.5 stores 1.
            return keyboardVolume*GlobalVolume;
        }
        set
        {
            keyboardVolume = value;
            if(keyboardVolume > 1f)
            {
                keyboardVolume =1f;
            }
            else if(keyboardVolume < 0f)
            {
                keyboardVolume = 0f;
            }
        }
    }

    public void Save()
    {
        // This writes the static instance rather than this object, so calling Save on any Settings
        // object stores the shared one.
        instance.SaveToPlayerPrefs(PREFS_KEY);
    }
}
