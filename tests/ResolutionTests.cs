/*
 * Checks ValidResolutionList and SetResolution against the host's screen and a window rectangle
 * read through the Win32 GetWindowRect call. Four modes go in and three widths are expected back.
 * The same 1280 by 720 request is then applied as fullscreen, windowed and borderless, with 0.2
 * seconds run after each before the screen mode and window are read.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

/// <summary>
/// The valid resolutions, and SetResolution for each window style.
/// </summary>
public class ResolutionTests : HostTest
{
    /// <summary>
    /// Sequential layout of four ints in order, matching Win32 RECT, so the out parameter is filled
    /// field by field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct Rect
    {
        public int Left, Top, Right, Bottom;
    }

    [DllImport("user32.dll")]
    private static extern bool GetWindowRect(IntPtr hwnd, out Rect rect);

    private static int[] Window()
    {
        Rect rect;
        GetWindowRect(IntPtr.Zero, out rect);
        // Turns the right and bottom edges into width and height.
        return new[] { rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top };
    }

    private static int[] ScreenMode()
    {
        return new[] { Screen.width, Screen.height, Screen.fullScreen ? 1 : 0 };
    }

    [Fact]
    public void SetResolutionSizesTheScreenAndPlacesTheWindowForEachStyle()
    {
        // Of these four modes, 1024 by 768 is dropped and the repeated 1280 is kept, leaving
        // widths 1280, 1280 and 1920.
        Host.Resolutions = new[] { Mode(1280, 720), Mode(1024, 768), Mode(1280, 720), Mode(1920, 1080) };
        GameManager game = StartGame();
        Assert.Equal(new[] { 1280, 1280, 1920 }, Array.ConvertAll(UnityEngineExtensions.ValidResolutionList(), mode => mode.width));

        UnityEngineExtensions.SetResolution(1280, 720, WindowStyle.Fullscreen);
        Run(0.2f);
        Assert.Equal(new[] { 1280, 720, 1 }, ScreenMode());
        Assert.Equal(new[] { 0, 0, 816, 639 }, Window());

        UnityEngineExtensions.SetResolution(1280, 720, WindowStyle.Windowed);
        Run(0.2f);
        // Windowed gives a screen 16 narrower and 39 shorter than requested.
        Assert.Equal(new[] { 1280 - 16, 720 - 39, 0 }, ScreenMode());
        Assert.Equal(new[] { 560, 240, 816, 639 }, Window());

        UnityEngineExtensions.SetResolution(1280, 720, WindowStyle.Borderless);
        Run(0.2f);
        // Borderless ignores the requested size, gives 1920 by 1080 not flagged fullscreen, and
        // stores Borderless in the settings.
        Assert.Equal(new[] { 1920, 1080, 0 }, ScreenMode());
        Assert.Equal(new[] { 0, 0, 1920, 1080 }, Window());
        Assert.Equal(WindowStyle.Borderless, game.Settings.Window);
    }
}
