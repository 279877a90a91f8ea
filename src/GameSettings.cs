/*
 * Holds the player's audio, display, language and look-control preferences and persists them as
 * XML through the Settings base, whose Load either deserializes the file or falls back to Default.
 * When the stored version differs from the client version, Update overwrites the volume,
 * sensitivity, resolution, window and language values with fresh defaults and leaves the invert
 * flags as read.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("Settings")]
public class GameSettings : Settings
{
    public float MusicVolume;
    public float SfxVolume;

    public int ResolutionWidth;
    public int ResolutionHeight;
    public WindowStyle Window;

    public string Language;

    public bool InvertX;
	public bool InvertY;
	public float LookSensitivityKeyboard;
	public float LookSensitivityGamePad;

    public GameSettings()
    {
    }

    public override string FileName { get { return "Settings.xml"; } }
    /// <summary>
    /// Passing GameSettings as the type argument makes the serializer write the derived fields, not
    /// just Version.
    /// </summary>
    public void Save() { Save<GameSettings>(); }

    public static GameSettings Load()
    {
        // A throwaway instance supplies the file name because FileName is an instance property;
        // constructing it also reads the client version through the base constructor.
        return Settings.Load<GameSettings>(new GameSettings().FileName);
    }
    public override void Default()
    {
		MusicVolume = 0.8f;
		SfxVolume = 0.8f;

		LookSensitivityKeyboard = 0.4f;
		LookSensitivityGamePad = 0.2f;

        // The last valid resolution is the default. An 800x600 fallback is used when the list is
        // empty.
        Resolution[] validResolutions = UnityEngineExtensions.ValidResolutionList();

        if (validResolutions.Length > 0)
        {
            ResolutionWidth = validResolutions[validResolutions.Length - 1].width;
            ResolutionHeight = validResolutions[validResolutions.Length - 1].height;
        }
        else
        {
            ResolutionWidth = 800;
            ResolutionHeight = 600;
        }
        
        Window = WindowStyle.Windowed;

        Language = "English";
    }

    protected override void Update()
    {
        GameSettings update = DefaultSettings<GameSettings>();

        MusicVolume = update.MusicVolume;
        SfxVolume = update.SfxVolume;
		LookSensitivityKeyboard = update.LookSensitivityKeyboard;
		LookSensitivityGamePad = update.LookSensitivityGamePad;
        ResolutionWidth = update.ResolutionWidth;
        ResolutionHeight = update.ResolutionHeight;
        Window = update.Window;
        Language = update.Language;
    }
}

public enum GameState
{
    Menu,
    InGame
}

public enum WindowStyle
{
    Windowed,
    Fullscreen,
    Borderless
}
