// Stand-in for the Unity engine (UnityEngine), not the engine itself: the objects, components and
// transforms that the game's scripts use, written from those scripts. Host.cs plays the player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// A destroyed object compares equal to null and reads false, as the game relies on.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        internal static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be cloned here; passing a component throws an
            // InvalidCastException. Unity also accepts a component and returns the matching
            // component of the copy.
            return Host.Clone((GameObject)original);
        }

        /// <summary>
        /// Takes effect at the end of the frame; a GameObject takes its children and components.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Host.MarkForDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component component in go.components)
                {
                    if (type.IsInstanceOfType(component))
                        found.Add(component);
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        internal bool kept;
        internal bool pendingDestroy;
        private Transform _transform;
        private bool _active = true;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Host.Register(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // This only sets the flag, with no OnEnable or OnDisable sent, unlike Unity.
            _active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// A Transform subtype, such as RectTransform, replaces the object's transform.
        /// </summary>
        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            Transform transform = component as Transform;
            if (transform != null)
            {
                if (_transform != null)
                {
                    transform.TakeOver(_transform);
                    components.Remove(_transform);
                }
                _transform = transform;
                components.Insert(0, transform);
            }
            else
            {
                components.Add(component);
            }
            Host.Register(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                    return (T)(object)component;
            }
            return default(T);
        }

        /// <summary>
        /// This object first, then its children depth first; inactive ones only when asked.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component component in go.components)
            {
                if (component is T)
                    found.Add((T)(object)component);
            }
            foreach (Transform child in go.transform)
                Collect(child.gameObject, found, includeInactive);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.SceneObjects())
            {
                if (go.activeInHierarchy && go.name == name)
                    return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs to the first yield at once; each yield waits for the next frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Host.RunCoroutine(this, routine);
            return new Coroutine();
        }
    }

    /// <summary>
    /// Positions and angles add up along the parents, with no rotation or scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 eulerAngles
        {
            get { return _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 worldPosition = position;
                Vector3 worldAngles = eulerAngles;
                SetParentKeepLocal(value);
                position = worldPosition;
                eulerAngles = worldAngles;
            }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Only a direct child with exactly this name matches. Unity's Transform.Find also takes a
        /// slash-separated path into deeper children.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (Transform child in children)
            {
                if (child.name == name)
                    return child;
            }
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        internal void SetParentKeepLocal(Transform value)
        {
            if (_parent != null)
                _parent.children.Remove(this);
            _parent = value;
            if (_parent != null)
                _parent.children.Add(this);
        }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localEulerAngles = old.localEulerAngles;
            Transform oldParent = old._parent;
            old.SetParentKeepLocal(null);
            SetParentKeepLocal(oldParent);
            foreach (Transform child in old.children.ToArray())
                child.SetParentKeepLocal(this);
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Camera : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

        public void SetFloat(string name, float value) { _floats[name] = value; }
        public void SetVector(string name, Vector4 value) { _vectors[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        public Vector4 GetVector(string name)
        {
            Vector4 value;
            return _vectors.TryGetValue(name, out value) ? value : new Vector4();
        }
    }

    /// <summary>
    /// Only this system plays or stops; the helpers in the game walk the children.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
