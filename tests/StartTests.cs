/*
 * Runs StartGame and the title fade on the host. Starting writes the bindings file and sets up
 * settings and input, which must all survive the park load. The title fades its mask in and then
 * loads TestScene, whose registered builder either builds a park or counts loads.
 */
using System.IO;
using InputSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The game starts from the title scene, which fades in and loads the park.
/// </summary>
public class StartTests : HostTest
{
    [Fact]
    public void StartLoadsSettingsAndInputAndKeepsThemAcrossTheParkLoad()
    {
        Host.RegisterScene("TestScene", () => Program.BuildPark(new[] { "E#R" }));
        GameManager game = StartGame();
        InputManager input = InputManager.Instance;
        InputActions actions = InputActions.Instance;

        Assert.True(File.Exists(Path.Combine(DataPath, "KeyBindings.xml")));
        // 1920 is the expected default width on this host.
        Assert.Equal(1920, game.Settings.ResolutionWidth);
        Assert.True(InputManager.Initialized && InputActions.Initialized);

        // Two seconds are enough for the title to load the park, and the same managers and their
        // initialised flags are expected to be there afterwards.
        Run(2f);

        Assert.Null(GameObject.Find("Title"));
        Assert.True(PeopleManager.Instance.name == "PeopleManager");
        Assert.Same(game, GameManager.Instance);
        Assert.Same(input, InputManager.Instance);
        Assert.Same(actions, InputActions.Instance);
        Assert.True(InputManager.Initialized && InputActions.Initialized);
    }

    [Fact]
    public void TitleStaysClearThenFadesInThenLoadsTheNextLevelOnce()
    {
        int loads = 0;
        Host.RegisterScene("TestScene", () => loads++);
        Program.BuildTitle();
        TitleFade title = (TitleFade)Object.FindObjectOfType(typeof(TitleFade));
        // Kept across the load so the mask can still be read after TestScene loads.
        Object.DontDestroyOnLoad(title);
        CanvasGroup mask = title.FadeMask;

        // The mask stays at 0 for the first 0.5 s, then rises by 1 per second: 0.5 at 1.0 s and
        // 0.9 at 1.4 s. At 1.6 s it reads 1 and the scene has loaded once, with no second load in
        // the following second.
        Host.Step(0.5f);
        Assert.Equal(0f, mask.alpha);
        Host.Step(0.5f);
        Assert.Equal(0.5f, mask.alpha, 3);
        Host.Step(0.4f);
        Assert.Equal(0.9f, mask.alpha, 3);
        Assert.Equal(0, loads);

        Host.Step(0.2f);
        Assert.Equal(1f, mask.alpha);
        Assert.Equal(1, loads);
        Run(1f);
        Assert.Equal(1, loads);
    }
}
