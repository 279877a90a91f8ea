/*
 * Checks the XML-backed GameSettings and UserActionMap files under DataPath. The tests cover
 * defaults, save and load round trips, fallback when a file is broken or missing, and what a
 * higher GameManager.ClientVersion resets on load. They also check that InputActions restores
 * default bindings in memory without touching the file and can reload the saved one.
 */
using System.IO;
using InputSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// Game settings and key bindings in their XML files.
/// </summary>
public class SettingsTests : HostTest
{
    private string FilePath(string name)
    {
        return Path.Combine(DataPath, name);
    }

    [Fact]
    public void SettingsSaveLoadAndFallBackToDefaults()
    {
        GameManager game = StartGame();
        // The default resolution comes from the supported list: one 1280 by 720 option makes that
        // the default, and an empty list falls back to 800 by 600.
        game.SupportedResolutions = new[] { new ResolutionOption { Width = 1280, Height = 720 } };
        GameSettings settings = Settings.DefaultSettings<GameSettings>();
        Assert.Equal(new[] { 1280, 720 }, new[] { settings.ResolutionWidth, settings.ResolutionHeight });
        Assert.Equal(WindowStyle.Windowed, settings.Window);

        settings.MusicVolume = 0.3f;
        settings.Save();
        Assert.Equal(0.3f, GameSettings.Load().MusicVolume);

        // Truncated XML cannot be parsed, so Load returns the default volume of 0.8 and the test
        // goes on without an exception.
        File.WriteAllText(FilePath("Settings.xml"), "<Settings><MusicVolume>loud");
        Assert.Equal(0.8f, GameSettings.Load().MusicVolume);
        File.Delete(FilePath("Settings.xml"));
        game.SupportedResolutions = new ResolutionOption[0];
        GameSettings fallback = GameSettings.Load();
        Assert.Equal(new[] { 800, 600 }, new[] { fallback.ResolutionWidth, fallback.ResolutionHeight });
    }

    [Fact]
    public void NewVersionResetsSettingsButTheInversions()
    {
        GameManager game = StartGame();
        GameSettings settings = game.Settings;
        settings.MusicVolume = 0.1f;
        settings.Language = "French";
        settings.InvertY = true;
        settings.Save();

        // Raising ClientVersion to 2 makes the saved file outdated. Volume and language return to
        // 0.8 and English, InvertY survives, and the loaded settings carry version 2.
        game.ClientVersion = 2;
        GameSettings updated = GameSettings.Load();

        Assert.Equal(0.8f, updated.MusicVolume);
        Assert.Equal("English", updated.Language);
        Assert.True(updated.InvertY);
        Assert.Equal(2, updated.Version);
    }

    [Fact]
    public void KeyBindingsDefaultSaveLoadAndUpdate()
    {
        GameManager game = StartGame();
        UserActionMap map = UserActionMap.Load();
        // Without changes, Load gives W and left stick up for MoveUp and B for Attack.
        Assert.Equal(new[] { KeyCode.W }, map.GetInputData(InputAction.MoveUp).Keys);
        Assert.Equal(new[] { Axis.LeftStickUp }, map.GetInputData(InputAction.MoveUp).Axes);
        Assert.Equal(new[] { ButtonCode.B }, map.GetInputData(InputAction.Attack).Buttons);

        // Actions[0] is the MoveUp entry, as the lookup after the reload relies on.
        map.Actions[0].Keys = new[] { KeyCode.I };
        map.MinimumCircularDeadzone = 0.3f;
        map.Save();
        Assert.Equal(new[] { KeyCode.I }, UserActionMap.Load().GetInputData(InputAction.MoveUp).Keys);
        // After the save and reload, InputManager's deadzone is 0.3.
        Assert.Equal(0.3f, InputManager.Instance.Deadzone);

        // A newer client version restores the default keys but keeps the saved deadzone of 0.3.
        game.ClientVersion = 2;
        UserActionMap updated = UserActionMap.Load();
        Assert.Equal(new[] { KeyCode.W }, updated.GetInputData(InputAction.MoveUp).Keys);
        Assert.Equal(0.3f, updated.MinimumCircularDeadzone);

        // With the file saved as version 1 with a deadzone of 0, and ClientVersion still 2, Load
        // reports the manager's current 0.15 instead.
        updated.MinimumCircularDeadzone = 0;
        updated.Version = 1;
        updated.Save();
        InputManager.Instance.Deadzone = 0.15f;
        Assert.Equal(0.15f, UserActionMap.Load().MinimumCircularDeadzone);
    }

    [Fact]
    public void LookUpsMergeTheEntriesOfTheAskedInputType()
    {
        StartGame();
        UserActionMap map = new UserActionMap(new[]
        {
            new InputData(InputAction.MoveUp, KeyCode.W).SetType(InputData.InputType.Keyboard),
            new InputData(InputAction.MoveUp, ButtonCode.A).SetType(InputData.InputType.Gamepad),
            new InputData(InputAction.MoveUp, KeyCode.I).SetType(InputData.InputType.Keyboard),
            new InputData(InputAction.Attack, KeyCode.Mouse0)
        });
        map.GenerateMappedActions();

        // The typed lookup joins the two keyboard MoveUp entries in list order and leaves out the
        // gamepad one. Attack, with a single entry, comes back as that same object, and Dodge,
        // with none, gives an entry with no keys.
        InputData keyboard = map.GetInputData(InputAction.MoveUp, InputData.InputType.Keyboard);
        Assert.Equal(new[] { KeyCode.W, KeyCode.I }, keyboard.Keys);
        Assert.Empty(keyboard.Buttons);
        Assert.Equal(InputData.InputType.Keyboard, keyboard.Type);
        Assert.Equal(new[] { ButtonCode.A }, map.GetInputData(InputAction.MoveUp, InputData.InputType.Gamepad).Buttons);
        Assert.Same(map.Actions[3], map.GetInputData(InputAction.Attack));
        Assert.Empty(map.GetInputData(InputAction.Dodge).Keys);
    }

    [Fact]
    public void RestoreDefaultsKeepsTheFileAndResetReloadsIt()
    {
        StartGame();
        InputActions actions = InputActions.Instance;
        actions.ActionMap.Actions[0].Keys = new[] { KeyCode.I };
        actions.ActionMap.Save();

        // RestoreDefaultInputs changes only the loaded map, since the file still holds I.
        // ResetActionMapChanges then reloads that file.
        actions.RestoreDefaultInputs();
        Assert.Equal(new[] { KeyCode.W }, actions.ActionMap.GetInputData(InputAction.MoveUp).Keys);
        Assert.Contains("<Key>I</Key>", File.ReadAllText(FilePath("KeyBindings.xml")));

        actions.ResetActionMapChanges();
        Assert.Equal(new[] { KeyCode.I }, actions.ActionMap.GetInputData(InputAction.MoveUp).Keys);
    }
}
