using System;
using System.IO;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

// The engine stand-in and the singletons are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty host with its own data folder, three screen modes and idle pads.
/// </summary>
public abstract class HostTest : IDisposable
{
    protected const float Frame = 1f / 30f;
    protected readonly string DataPath;

    protected HostTest()
    {
        Host.Reset();
        DataPath = Directory.CreateTempSubdirectory("park").FullName;
        Host.DataPath = DataPath;
        Host.Resolutions = new[] { Mode(800, 600), Mode(1280, 720), Mode(1920, 1080) };
        for (int pad = 0; pad < 4; pad++)
            GamePad.SetState((PlayerIndex)pad, new GamePadState());
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(DataPath, true);
    }

    protected static Resolution Mode(int width, int height)
    {
        return new Resolution { width = width, height = height };
    }

    /// <summary>
    /// The title scene as the game starts it, after its first frame.
    /// </summary>
    protected static GameManager StartGame()
    {
        Program.BuildTitle();
        Host.Step(Frame);
        return GameManager.Instance;
    }

    protected static void Run(float seconds)
    {
        for (float time = 0; time < seconds; time += Frame)
            Host.Step(Frame);
    }

    protected static void Pad(int pad, GamePadButtons buttons = default, float leftX = 0, float leftY = 0, float leftTrigger = 0, GamePadDPad dPad = default)
    {
        GamePad.SetState((PlayerIndex)pad, new GamePadState(true, buttons, dPad,
            new GamePadThumbSticks(new GamePadThumbSticks.StickValue(leftX, leftY), default), new GamePadTriggers(leftTrigger, 0)));
    }
}
