/*
 * Checks Singleton<T> through three empty component subclasses, one for each behaviour. Each
 * closed generic type has its own statics, so the tests do not share an instance. The behaviours
 * are finding or making the object, surviving a scene load, and not making one after quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Singletons find or make their object, keep the first, reset on loads and stop at quit.
/// </summary>
public class SingletonTests : HostTest
{
    private class Probe : Singleton<Probe>
    {
    }

    private class KeptProbe : Singleton<KeptProbe>
    {
    }

    private class QuitProbe : Singleton<QuitProbe>
    {
    }

    [Fact]
    public void InstanceFindsTheSceneObjectOrMakesOne()
    {
        // With none in the scene, Instance makes an object named "(singleton) " followed by the
        // type's full name, in which a nested class is joined with +.
        Probe made = Probe.Instance;
        Assert.Equal("(singleton) SingletonTests+Probe", made.name);
        Assert.Same(made, Probe.Instance);

        // After Reset, two are added by hand. Instance returns the first and leaves the second in
        // place.
        Host.Reset();
        Probe first = new GameObject("First").AddComponent<Probe>();
        new GameObject("Second").AddComponent<Probe>();
        Assert.Same(first, Probe.Instance);
        Assert.Equal(2, Object.FindObjectsOfType(typeof(Probe)).Length);
    }

    [Fact]
    public void LevelLoadResetsOnlyUnmarkedSingletonsThatLivedThroughAFrame()
    {
        // Both probes are initialised and kept alive across the load, but only KeptProbe is
        // marked. After a frame and the Next load, only it is still initialised.
        Host.RegisterScene("Next", () => { });
        Probe probe = Probe.Instance;
        probe.Initialize();
        Object.DontDestroyOnLoad(probe);
        KeptProbe kept = KeptProbe.Instance;
        kept.Initialize();
        kept.MarkIndestructible();
        Host.Step(Frame);

        SceneManager.LoadSceneAsync("Next");
        Host.Step(Frame);

        Assert.False(Probe.Initialized);
        Assert.True(KeptProbe.Initialized);
        Assert.Same(kept, KeptProbe.Instance);
    }

    [Fact]
    public void NoInstanceIsMadeAfterQuit()
    {
        Assert.NotNull(QuitProbe.Instance);
        // After Quit and Reset, Instance is null.
        Host.Quit();
        Host.Reset();
        Assert.Null(QuitProbe.Instance);
    }
}
