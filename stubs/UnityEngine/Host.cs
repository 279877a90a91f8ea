// Stand-in for the Unity player around the game's scripts: frames, messages, coroutines, destroys,
// scene loads, prefabs, keyboard and mouse. The example and the tests call it; the game never does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public int Frame;
        }

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> _routines = new List<Routine>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();
        private static List<KeyValuePair<Vector3, float>> _spheres;
        private static List<Color> _sphereColors;
        private static string _sceneToLoad;
        private static AsyncOperation _loadOperation;
        private static int _frame;

        public static Resolution[] Resolutions = new Resolution[0];
        public static string DataPath = AppContext.BaseDirectory;

        /// <summary>
        /// One frame: time, key edges, Start, Update, coroutines, LateUpdate, destroys, then a
        /// pending scene load.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            _frame++;
            Input.NextFrame();

            // This host sends no Awake or OnEnable at any point, unlike Unity, which calls Awake
            // as an object is created. A behaviour's first message here is Start.
            MonoBehaviour[] frame = _behaviours.ToArray();
            foreach (MonoBehaviour behaviour in frame)
            {
                if (IsLive(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in frame)
            {
                if (IsLive(behaviour) && behaviour.started)
                    Send(behaviour, "Update");
            }
            // Resume never reads what the body yielded. WaitForSeconds or a nested coroutine
            // therefore waits exactly one frame here, unlike Unity, which honours the yield
            // instruction.
            foreach (Routine routine in _routines.ToArray())
            {
                if (routine.Frame < _frame)
                    Resume(routine);
            }
            foreach (MonoBehaviour behaviour in frame)
            {
                if (IsLive(behaviour) && behaviour.started)
                    Send(behaviour, "LateUpdate");
            }

            foreach (Object obj in _toDestroy.ToArray())
                DestroyNow(obj);
            _toDestroy.Clear();

            // The scene loads at the end of the frame that asked for it. Unity's asynchronous load
            // finishes over later frames instead.
            if (_sceneToLoad != null)
                LoadScene();
        }

        /// <summary>
        /// The build index of a scene is the order of registration.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            _scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>
        /// Takes go and its children out of the scene; Instantiate of it makes live copies.
        /// </summary>
        public static void MakePrefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform child in go.transform)
                MakePrefab(child.gameObject);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                Input.held.Add(key);
            else
                Input.held.Remove(key);
        }

        public static void SetAxis(string name, float value)
        {
            Input.axes[name] = value;
        }

        /// <summary>
        /// Calls OnDrawGizmos on every active behaviour and returns the spheres drawn.
        /// </summary>
        public static List<(Vector3 centre, float radius, Color colour)> DrawGizmos()
        {
            _spheres = new List<KeyValuePair<Vector3, float>>();
            _sphereColors = new List<Color>();
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (IsLive(behaviour))
                    Send(behaviour, "OnDrawGizmos");
            }
            List<(Vector3, float, Color)> drawn = new List<(Vector3, float, Color)>();
            for (int i = 0; i < _spheres.Count; i++)
                drawn.Add((_spheres[i].Key, _spheres[i].Value, _sphereColors[i]));
            _spheres = null;
            return drawn;
        }

        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
                Send(behaviour, "OnApplicationQuit");
        }

        /// <summary>
        /// Destroys every object, prefabs too, and forgets scenes, keys and time.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (go.transform.parent == null)
                    DestroyNow(go);
            }
            _objects.Clear();
            _behaviours.Clear();
            _routines.Clear();
            _toDestroy.Clear();
            _scenes.Clear();
            _sceneToLoad = null;
            _loadOperation = null;
            _frame = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Input.held.Clear();
            Input.NextFrame();
            Input.NextFrame();
            Input.axes.Clear();
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void Register(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
                _behaviours.Add(behaviour);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in _objects)
            {
                if (!go.destroyed && !go.prefab)
                    yield return go;
            }
        }

        internal static void DrawSphere(Vector3 centre, float radius)
        {
            if (_spheres == null)
                return;
            _spheres.Add(new KeyValuePair<Vector3, float>(centre, radius));
            _sphereColors.Add(Gizmos.color);
        }

        internal static void RunCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { Owner = owner, Body = body };
            _routines.Add(routine);
            Resume(routine);
        }

        private static void Resume(Routine routine)
        {
            if (Object.IsNull(routine.Owner) || !routine.Body.MoveNext())
            {
                _routines.Remove(routine);
                return;
            }
            routine.Frame = _frame;
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            _sceneToLoad = name;
            _loadOperation = new AsyncOperation();
            return _loadOperation;
        }

        private static void LoadScene()
        {
            string name = _sceneToLoad;
            AsyncOperation operation = _loadOperation;
            _sceneToLoad = null;

            int index = _scenes.FindIndex(scene => scene.Key == name);
            if (index < 0)
            {
                Debug.LogError(string.Format("Scene '{0}' is not registered", name));
                return;
            }

            foreach (GameObject go in _objects.ToArray())
            {
                if (!go.destroyed && !go.prefab && !go.kept && go.transform.parent == null)
                    DestroyNow(go);
            }
            // The new scene's objects are built before sceneLoaded fires. Their Start runs on the
            // next Step.
            _scenes[index].Value();
            SceneManager.RaiseSceneLoaded(new Scene(name, index));
            operation.isDone = true;
        }

        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(original, null, copies);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, copies);
            }
            return copy;
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject go = new GameObject(source.name);
            go.SetActive(source.activeSelf);
            go.layer = source.layer;
            copies[source] = go;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    if (component.GetType() != typeof(Transform))
                        go.AddComponent(component.GetType());
                    copies[component] = go.transform;
                }
                else
                {
                    copies[component] = go.AddComponent(component.GetType());
                }
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            go.transform.SetParentKeepLocal(parent);
            foreach (Transform child in source.transform)
                CopyHierarchy(child.gameObject, go.transform, copies);
            return go;
        }

        /// <summary>
        /// Public fields are copied; references into the copied hierarchy point at the copies.
        /// </summary>
        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> copies)
        {
            // Every public field is copied whatever its type, and no private one is. Unity's
            // Instantiate copies serialized fields instead, which include private fields marked
            // SerializeField and exclude types Unity cannot serialize.
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
                {
                    object value = field.GetValue(source);
                    Object reference = value as Object;
                    Object mapped;
                    if (!ReferenceEquals(reference, null) && copies.TryGetValue(reference, out mapped))
                        value = mapped;
                    field.SetValue(copy, value);
                }
            }
        }

        internal static void MarkForDestroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
                go.pendingDestroy = true;
            _toDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                DestroyComponent((Component)obj);
                return;
            }
            foreach (Transform child in go.transform)
                DestroyNow(child.gameObject);
            foreach (Component component in go.components.ToArray())
                DestroyComponent(component);
            go.destroyed = true;
            go.transform.SetParentKeepLocal(null);
            _objects.Remove(go);
        }

        private static void DestroyComponent(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                // OnDestroy is sent even to a behaviour whose object was never active. Unity sends
                // it only to objects that had been active.
                Send(behaviour, "OnDestroy");
                _behaviours.Remove(behaviour);
            }
            component.destroyed = true;
            if (!(component is Transform))
                component.gameObject.components.Remove(component);
        }

        private static bool IsLive(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed)
                return false;
            for (Transform t = behaviour.transform; t != null; t = t.parent)
            {
                if (t.gameObject.pendingDestroy || t.gameObject.prefab)
                    return false;
            }
            return behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Messages are found whatever their access, anywhere in the class chain; one that
        /// returns an IEnumerator runs as a coroutine.
        /// </summary>
        private static void Send(MonoBehaviour behaviour, string message)
        {
            string key = behaviour.GetType().FullName + "." + message;
            MethodInfo method;
            if (!_messages.TryGetValue(key, out method))
            {
                for (Type type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                _messages[key] = method;
            }
            if (method == null)
                return;

            object result;
            try
            {
                result = method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null)
                behaviour.StartCoroutine(routine);
        }
    }
}
