// Stand-in for the Unity engine's UI, events and scene manager (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.SceneManagement), with the members the game's scripts use.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public struct Navigation
    {
        public enum Mode
        {
            None,
            Explicit
        }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// Only two modes exist here, and a new Selectable's navigation is the default struct,
        /// whose mode is None. Unity starts a Selectable's navigation on Automatic.
        /// </summary>
        public Navigation navigation;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Dropdown : Selectable
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; private set; }
        public int buildIndex { get; private set; }
    }

    /// <summary>
    /// A load happens at the end of the frame; see Host.Step.
    /// </summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Host.LoadSceneAsync(sceneName);
        }

        internal static void RaiseSceneLoaded(Scene scene)
        {
            if (sceneLoaded != null)
                sceneLoaded(scene, LoadSceneMode.Single);
        }
    }
}
