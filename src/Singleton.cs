using UnityEngine;
using System.Collections;

public class Singleton<T> : Singleton<T, MonoBehaviour> where T : MonoBehaviour
{
}

/// <summary>
/// K lets T be looked up under a shared base type while still requiring a MonoBehaviour.
/// </summary>
public class Singleton<T, K> : MonoBehaviour where T : Object, K
                                             where K : MonoBehaviour
{
    // A private static bool to prevent re-initialization.
    static bool _initialized = false;
    // A private static bool to prevent deinitialization.
    static bool _markedIndestructible = false;
    /// <summary>
    /// Set after at least one LateUpdate following Initialize; a load only resets a singleton that
    /// has lived through a frame.
    /// </summary>
    static bool _cycled = false;

    // a dummy object for lock.
    static object _lock = new object();

    // a static variable to hold the object.
    private static T _instance;

    // a static bool to prevent creating new ("fake") objects while application is quitting. 
    private static bool applicationIsQuitting = false;

    public static bool Initialized
    {
        get { return _initialized; }
        set { _initialized = value; }
    }

    // the Singleton object getter.
    public static T Instance
    {
        get
        {
            // prevent fake objects while quitting application
            if (applicationIsQuitting)
            {
                return null;
            }

            // Lookup order: an existing scene object first, otherwise a new GameObject is created
            // holding the component.
            lock (_lock)
            {
                // determine if instance has been assigned.
                if (_instance == null)
                {
                    // assign to instance, in case instance already exists in the game.
                    _instance = (T)FindObjectOfType(typeof(T));

                    // Do not assign a new object if multiple objects of the same type exist in multiple scenes.
                    // Instead only use the first one found.

                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        // With duplicates present the first found is returned and none is created;
                        // it is still cached for later calls.
                        return _instance;
                    }


                    // assign a new object, if one doesn't exist in the scene.
                    if (_instance == null)
                    {
                        // get a reference to a game object and create a new component of it.
                        GameObject go = new GameObject();
                        _instance = go.AddComponent<T>();
                        // The name marks objects that were created here rather than placed in the
                        // scene.
                        go.name = "(singleton) " + typeof(T);
                    }
                }
            }

            return _instance;
        }
    }

    // Marks that a frame has passed since the singleton was initialized.
    protected virtual void LateUpdate()
    {
        if (_initialized)
        {
            _cycled = true;
        }
    }

    // Cleans up entries when a new level is loaded.
    protected virtual IEnumerator LevelWasLoaded(int level)
    {
        // Singletons kept across loads keep their initialized state; others must call Initialize
        // again after a new scene.
        if (_initialized && !_markedIndestructible)
        {
            if (_cycled)
            {
                // reset the state so the singleton gets initialized again.
                _initialized = false;
                _cycled = false;
            }
        }

        yield break;
    }

    private void LevelCallback(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
      StartCoroutine(LevelWasLoaded(scene.buildIndex));
    }

    protected virtual void OnDestroy()
    {
        // Unsubscribed so that a destroyed instance gets no scene-load callbacks.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LevelCallback;
        _cycled = false;
        _initialized = false;
    }

    protected virtual IEnumerator OnApplicationQuit()
    {
        /// When Unity quits, it destroys objects in a random order.
        /// In principle, a Singleton is only destroyed when application quits.
        /// If any script calls Instance after it have been destroyed, 
        ///   it will create a buggy ghost object that will stay on the Editor scene
        ///   even after stopping playing the Application. Really bad!
        /// So, this was made to be sure we're not creating that buggy ghost object.

        applicationIsQuitting = true;
        yield break;
    }

    // Initializes the singleton object.
    public virtual void Initialize()
    {
        _initialized = true;
        _cycled = false;

        // Subscribed on every call; calling Initialize twice adds the handler twice.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += LevelCallback;
    }

    public virtual void MarkIndestructible()
    {
        if (gameObject != null)
        {
            _markedIndestructible = true;
            // Keeps the whole root hierarchy, not just this object, so a nested singleton survives
            // too.
            DontDestroyOnLoad(transform.root.gameObject);
        }
    }
}
