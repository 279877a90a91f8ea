using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using UnityEngine.Events;
using System;
using UnityEngine.SceneManagement;

public static class UnityEngineExtensions
{

    #region Component Instantiations

    /* this allows us to instantiate prefabs on the fly without any scene references
     * 
     * 
     * you just pass a prefab in, and the T type, then it looks for the /T/ component param on the prefab
     * and instantiates that
     */
    public static T Instantiate<T>(this MonoBehaviour caller, GameObject prefab) where T : UnityEngine.Object
    {
        GameObject newObj;
        return Instantiate<T>(caller, prefab, out newObj);
    }

    /// <summary>
    /// this allows us to instantiate prefabs on the fly without any scene references
    /// you just pass a prefab in, and the T type, then it looks for the /T/ component param on the prefab, and instantiates that
    /// also, returns the instantiated gameObject reference so you can track it and edit it at runtime.
    /// </summary>
    public static T Instantiate<T>(this MonoBehaviour caller, GameObject prefab, out GameObject newObject) where T : UnityEngine.Object
    {
        if (prefab == null)
        {
            Debug.LogError(string.Format("\"prefab\" is null"));
            newObject = null;
            return null;
        }

        // The copy is created at the scene root with no parent.
        newObject = (GameObject)UnityEngine.Object.Instantiate(prefab);
        T returnedObj = newObject.GetComponent<T>();

        if (returnedObj != null)
        {
            return returnedObj;
        }
        else
        {
            // The copy is not destroyed when T is missing. It stays in the scene, and newObject
            // still refers to it, so the caller owns it.
            Debug.LogError(string.Format("\"{0}\" does not include a \"{1}\" component", newObject.gameObject.name, typeof(T).Name));
            return null;
        }
    }

    /// <summary>
    /// this allows us to instantiate prefabs on the fly without any scene references
    /// you just pass a prefab in, and the T type, then it looks for the /T/ component param on the prefab,
    /// and then sets the gameObject as a child of the calling object
    /// </summary>
    public static T InstantiateAsChild<T>(this MonoBehaviour caller, GameObject prefab) where T : UnityEngine.Object
    {
        GameObject newObj;
        T obj = Instantiate<T>(caller, prefab, out newObj);

        // Setting Transform.parent keeps the copy's world position, so its local transform changes
        // to match. With a null prefab there is no copy to move.
        if (newObj != null)
            newObj.transform.parent = caller.transform;

        return obj;
    }

    /// <summary>
    /// this allows us to instantiate prefabs on the fly without any scene references
    /// you just pass a prefab in, and the T type, then it looks for the /T/ component param on the prefab,
    /// and then sets the gameObject as a child of the calling object
    /// also, returns the instantiated gameObject reference so you can track it and edit it at runtime.
    /// </summary>
    public static T InstantiateAsChild<T>(this MonoBehaviour caller, GameObject prefab, out GameObject newObject) where T : UnityEngine.Object
    {
        T obj = Instantiate<T>(caller, prefab, out newObject);

        if (newObject != null)
            newObject.transform.parent = caller.transform;

        return obj;
    }

    #endregion

    #region Transform Extensions
    /// <summary>
    /// Cleans a Transform and destroys all children attached to said Transform
    /// </summary>
    public static void ClearTransform(this Transform folder)
    {
        // Destroy is deferred to the end of the frame, so the children are still present, and
        // childCount is unchanged, straight after this call returns.
        for (int i = folder.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(folder.GetChild(i).gameObject);
        }
    }

    #endregion

    #region Component Path Management
    /// <summary>
    /// Searches through a tree of objects, based on the path set up, finds the object you're targeting,
    /// and returns the component back to the caller.
    /// </summary>
    /// <param name="parentNodeName">Object that this path will start from, does not require a backslash</param>
    /// <param name="pathToObject">Ordered list of game objects to grab, anywhere in the syntax you see 
    /// a backslash will have a new string</param>
    /// <typeparam name="T">Component type to grab, this allows you to access variables within the component</typeparam>
    /// <returns>Returns the Component specified by T, null if we can't find it</returns>
    public static T GetComponentThroughPath<T>(string parentNodeName, params string[] pathToObject) where T : UnityEngine.Object
    {
        // GameObject.Find only returns active objects; for a name with none, null is returned.
        GameObject parentObject = GameObject.Find(parentNodeName);
        Transform parentComponent = parentObject != null ? parentObject.transform : null;

        return GetComponentThroughPath<T>(parentComponent, pathToObject);
    }

    /// <summary>
    /// Searches through a tree of objects, based on the path set up, finds the object you're targeting,
    /// and returns the component back to the caller.
    /// </summary>
    /// <param name="parentComponent">Monobehavior that this path will start from.</param>
    /// <param name="pathToObject">Ordered list of game objects to grab, anywhere in the syntax you see a backslash will have a new string</param>
    /// <typeparam name="T">Component type to grab, this allows you to access variables within the component</typeparam>
    /// <returns>Returns the Component specified by T, null if we can't find it</returns>
    public static T GetComponentThroughPath<T>(this MonoBehaviour parentComponent, params string[] pathToObject) where T : UnityEngine.Object
    {
        return GetComponentThroughPath<T>(parentComponent.transform, pathToObject);
    }

    /// <summary>
    /// Searches through a tree of objects, based on the path set up, finds the object you're targeting,
    /// and returns the component back to the caller.
    /// </summary>
    /// <param name="parentComponent">Transform that this path will start from</param>
    /// <param name="pathToObject">Ordered list of game objects to grab, anywhere in the syntax you see a backslash will have a new string</param>
    /// <typeparam name="T">Component type to grab, this allows you to access variables within the component</typeparam>
    /// <returns>Returns the Component specified by T, null if we can't find it</returns>
    public static T GetComponentThroughPath<T>(this Transform parentComponent, params string[] pathToObject) where T : UnityEngine.Object
    {
        if (parentComponent != null)
        {
            Transform component = parentComponent;

            // Once a segment is not found, component stays null and the remaining segments are
            // skipped. An empty path returns T from the starting object. Transform.Find also
            // searches inactive children.
            for (int i = 0; i < pathToObject.Length; i++)
            {
                if (component != null)
                {
                    component = component.transform.Find(pathToObject[i]);
                }
            }

            if (component != null)
            {
                return component.GetComponent<T>();
            }
            else
            {
                Debug.Log("Could not find object");
                return null;
            }
        }
        else
        {
            Debug.Log("Could not find object");
            return null;
        }
    }

    #endregion

    #region Particle Management

    /// <summary>
    /// Sets the particlesystem, and any and all sub particlesystems attached to the caller, to the
    /// over laying layer, so it sits in front of everything
    /// </summary>
    /// <param name="go">GameObject that the script is attached to</param>
    /// <param name="layerNumber">Layer that we're setting this object to</param>
    public static void SetLayerRecursively(this GameObject go, int layerNumber)
    {
        go.layer = layerNumber;
        // Passing true includes inactive children. The result also contains go's own Transform.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    /// <summary>
    /// Stops the root particlesystem as well as any ones attached to it
    /// </summary>
    public static void DisableAllParticles(this Transform parent)
    {
        // Without the includeInactive flag, systems on inactive objects are skipped. The parent's
        // own ParticleSystem is included.
        ParticleSystem[] children = parent.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < children.Length; i++)
        {
            children[i].Stop();
        }
    }

    /// <summary>
    /// Plays the root ParticleSystem as well as any ones attached to it
    /// </summary>
    public static void EnableAllParticles(this Transform parent)
    {
        ParticleSystem[] children = parent.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < children.Length; i++)
        {
            children[i].Play();
        }
    }

    #endregion

    #region Parent Management

    /* 
     * 
     * these methods allow you to check if a monobehavior has another component attached to it's hierarchy above it
     * 
     * if you pass a monobehavior into them, it just converts it to a transform reference. 
     * 
     * this is so that if you're calling it on something that isn't a GameObject, it doesn't crash the unity editor.
     * 
     */
    /// <summary>
    /// this method allows you to pass a gameObject in and check if any object above it in the hierarchy has the 
    /// specified component. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>The parent.</returns>
    /// <param name="obj">Object.</param>
    /// <param name="parentName">Parent name.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetParent<T>(this MonoBehaviour obj, string parentName) where T : UnityEngine.Object
    {
        return GetParent<T>(obj.transform, parentName);
    }

    /// <summary>
    /// this method allows you to pass a gameObject in and check if any object above it in the hierarchy has the 
    /// specified component. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>The parent.</returns>
    /// <param name="obj">Object.</param>
    /// <param name="parentName">Parent name.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetParent<T>(this GameObject obj, string parentName) where T : UnityEngine.Object
    {
        return GetParent<T>(obj.transform, parentName);
    }

    /// <summary>
    /// this method allows you to pass a transform in and check if any object above it in the hierarchy has the 
    /// specified component. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>The parent.</returns>
    /// <param name="obj">Object.</param>
    /// <param name="parentName">Parent name.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetParent<T>(this Transform obj, string parentName) where T : UnityEngine.Object
    {
        // The object itself is checked first. The search stops at the first object with this name
        // and returns its T, or null if it has none, without looking further up.
        if (obj.name == parentName)
        {
            return obj.GetComponent<T>();
        }
        // This loop body always returns on its first pass, so it acts as an if. The recursion
        // depth equals the distance to the root.
        while (obj.parent != null)
        {
            return GetParent<T>(obj.parent, parentName);
        }
        return null;
    }

    /// <summary>
    /// this method allows you to pass a monobehavior in and check if any object above it in the hierarchy has the 
    /// specified component. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>The parent.</returns>
    /// <param name="obj">Object.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetParent<T>(this MonoBehaviour obj) where T : UnityEngine.Object
    {
        if (obj == null)
        {
            return null;
        }
        return GetParent<T>(obj.transform);
    }

    /// <summary>
    /// this method allows you to pass a gameObject in and check if any object above it in the hierarchy has the 
    /// specified component. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>The parent.</returns>
    /// <param name="obj">Object.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetParent<T>(this GameObject obj) where T : UnityEngine.Object
    {
        if (obj == null)
        {
            return null;
        }
        return GetParent<T>(obj.transform);
    }

    /// <summary>
    /// this method allows you to pass a transform in and check if any object above it in the hierarchy has the 
    /// specified component. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>The parent.</returns>
    /// <param name="obj">Object.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetParent<T>(this Transform obj) where T : UnityEngine.Object
    {
        // The starting object counts as its own parent here, so a T on obj itself is returned
        // before any ancestor is checked.
        T ComponentFound = obj.GetComponent<T>();

        if (ComponentFound != null)
        {
            return ComponentFound;
        }
        while (obj.parent != null)
        {
            return GetParent<T>(obj.parent);
        }
        return null;
    }


    /// <summary>
    /// this method allows you to pass a transform in and collect every component of the specified type
    /// found on it and on all objects below it in the hierarchy.
    /// </summary>
    /// <returns>The components found.</returns>
    /// <param name="obj">Object.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T[] FindInChildren<T>(this Transform obj)
    {
        List<T> children = new List<T>();

        FindInChildren<T>(obj, children);

        return children.ToArray();
    }

    //Internal method called by public FindInChildren
    static void FindInChildren<T>(Transform obj, List<T> foundChildren)
    {
        // T is unconstrained, so interfaces can be searched for. The walk is depth-first, parent
        // before children, and reaches inactive objects.
        T thisComponent = obj.GetComponent<T>();

        if (thisComponent != null)
        {
            foundChildren.Add(thisComponent);
        }
        for (int i = 0; i < obj.childCount; i++)
        {
            FindInChildren<T>(obj.GetChild(i), foundChildren);
        }
    }

    /// <summary>
    /// this method allows you to pass a monobehavior in and check if any object above it in the hierarchy has the 
    /// specified name. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>True if such a parent exists.</returns>
    /// <param name="obj">Object.</param>
    /// <param name="parentName">Parent name.</param>
    public static bool HasParentNamed(this MonoBehaviour obj, string parentName)
    {
        return obj.transform.HasParentNamed(parentName);
    }

    /// <summary>
    /// this method allows you to pass a gameObject in and check if any object above it in the hierarchy has the 
    /// specified name. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>True if such a parent exists.</returns>
    /// <param name="obj">Object.</param>
    /// <param name="parentName">Parent name.</param>
    public static bool HasParentNamed(this GameObject obj, string parentName)
    {
        return obj.transform.HasParentNamed(parentName);
    }

    /// <summary>
    /// this method allows you to pass a transform in and check if any object above it in the hierarchy has the 
    /// specified name. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>True if such a parent exists.</returns>
    /// <param name="obj">Object.</param>
    /// <param name="parentName">Parent name.</param>
    public static bool HasParentNamed(this Transform obj, string parentName)
    {
        // Returns true when obj itself carries the name, not only an ancestor.
        if (obj.name == parentName)
        {
            return true;
        }
        while (obj.parent != null)
        {
            return obj.parent.HasParentNamed(parentName);
        }
        return false;
    }

    /// <summary>
    /// this method allows you to pass a monobehavior in and check if any object above it in the hierarchy has the 
    /// specified component. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>True if such a parent exists.</returns>
    /// <param name="obj">Object.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static bool HasParent<T>(this MonoBehaviour obj) where T : UnityEngine.Object
    {
        return obj.transform.HasParent<T>();
    }

    /// <summary>
    /// this method allows you to pass a gameObject in and check if any object above it in the hierarchy has the 
    /// specified component. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>True if such a parent exists.</returns>
    /// <param name="obj">Object.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static bool HasParent<T>(this GameObject obj) where T : UnityEngine.Object
    {
        return obj.transform.HasParent<T>();
    }
    /// <summary>
    /// this method allows you to pass a transform in and check if any object above it in the hierarchy has the 
    /// specified component. It checks for the first one, and if there are more later, it won't find them.
    /// </summary>
    /// <returns>True if such a parent exists.</returns>
    /// <param name="obj">Object.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static bool HasParent<T>(this Transform obj) where T : UnityEngine.Object
    {
        return (GetParent<T>(obj) != null);
    }

    #endregion

    #region Angle Functions

    /// <summary>
    /// Calculates the angle from the origin to the target
    /// </summary>
    /// <param name="origin">Where the angle will original from</param>
    /// <param name="target">Where the angle points towards</param>
    public static float AngleBetween(Vector2 origin, Vector2 target)
    {
        // The result is in radians, in -π..π, measured counter-clockwise from +x. Worked example:
        // origin (0,0) to target (0,1) gives π/2 ≈ 1.571. Identical points give 0.
        return Mathf.Atan2(target.y - origin.y, target.x - origin.x);
    }

    #endregion

    #region Button Selection Stuff

    /// <summary>
    /// Sets or updates the left navigation attached to the Monobehavior, using the mode NavigationMode.Explicit
    /// </summary>
    /// <param name="me">Monobehavior being targeted, object this script is attached to</param>
    /// <param name="target">Monobehavior being the target of our navigation event</param>
    public static void AddLeftNavigationEvent(this Selectable me, Selectable target)
    {
        // Navigation is a struct, so it is copied, edited and assigned back. Editing me.navigation
        // in place would change nothing. Explicit mode uses only the directions set explicitly, so
        // any direction not set leads nowhere.
        Navigation myNav = me.navigation;

        myNav.mode = Navigation.Mode.Explicit;
        myNav.selectOnLeft = target;

        me.navigation = myNav;
    }

    /// <summary>
    /// Sets or updates the Right navigation attached to the Monobehavior, using the mode NavigationMode.Explicit
    /// </summary>
    /// <param name="me">Monobehavior being targeted, object this script is attached to</param>
    /// <param name="target">Monobehavior being the target of our navigation event</param>
    public static void AddRightNavigationEvent(this Selectable me, Selectable target)
    {
        Navigation myNav = me.navigation;

        myNav.mode = Navigation.Mode.Explicit;
        myNav.selectOnRight = target;

        me.navigation = myNav;
    }

    /// <summary>
    /// Sets or updates the up navigation attached to the Monobehavior, using the mode NavigationMode.Explicit
    /// </summary>
    /// <param name="me">Monobehavior being targeted, object this script is attached to</param>
    /// <param name="target">Monobehavior being the target of our navigation event</param>
    public static void AddUpNavigationEvent(this Selectable me, Selectable target)
    {
        Navigation myNav = me.navigation;

        myNav.mode = Navigation.Mode.Explicit;
        myNav.selectOnUp = target;

        me.navigation = myNav;
    }

    /// <summary>
    /// Sets or updates the down navigation attached to the Monobehavior, using the mode NavigationMode.Explicit
    /// </summary>
    /// <param name="me">Monobehavior being targeted, object this script is attached to</param>
    /// <param name="target">Monobehavior being the target of our navigation event</param>
    public static void AddDownNavigationEvent(this Selectable me, Selectable target)
    {
        Navigation myNav = me.navigation;

        myNav.mode = Navigation.Mode.Explicit;
        myNav.selectOnDown = target;

        me.navigation = myNav;
    }

    #endregion

    #region Button Coloring

    /// <summary>
    /// Searches through a tree of objects, based on the path set up, finds the button you're targeting,
    /// and Applies the attached UnityAction call to it's onClick functionality
    /// </summary>
    /// <param name="call">UnityAction being applied to the onClick functionality of the Button</param>
    /// <param name="parentNodeName">Object that this path will start from, does not require a backslash</param>
    /// <param name="pathToButton">Ordered list of gameobjects to grab, anywhere in the syntax you see a backslash will have
    /// a new string</param>
    public static void ApplyListenerToButton(UnityAction call, string parentNodeName, params string[] pathToButton)
    {
        Button button = UnityEngineExtensions.GetComponentThroughPath<Button>(parentNodeName, pathToButton);

        if (button != null)
        {
            button.onClick.AddListener(call);
        }
        else
        {
            Debug.Log("Could not find Button to apply action to");
        }
    }

    #endregion

    #region Particle System Functions

    /// <summary>
    /// Allows us to play all attached particle systems in one statement
    /// </summary>
    /// <param name="system">ParticleSystem reference to begin playing from</param>
    public static void PlayAllAttached(this ParticleSystem system)
    {
        system.Play();

        // Only direct children are visited here, not grandchildren.
        foreach (Transform child in system.transform)
        {
            ParticleSystem childSystem = child.GetComponent<ParticleSystem>();
            if (childSystem != null)
            {
                childSystem.Play();
            }
        }
    }

    #endregion

    #region Enum Functions

    /// <summary>
    /// Returns the index of the current value from the enum
    /// </summary>
    /// <returns>The index.</returns>
    /// <param name="value">Value.</param>
    public static int EnumIndex(this Enum value)
    {
        // Enum.GetValues returns values sorted by their numeric value, not by declaration order.
        // For enum { A = 5, B = 1 }, A has index 1. A value with no named member, such as a
        // combined flag, gives -1.
        return Array.IndexOf(Enum.GetValues(value.GetType()), value);
    }

    /// <summary>
    /// Calculates the number of bits required to describe all values in an enum
    /// </summary>
    /// <param name="type">The enum type</param>
    /// <returns>The number of bits required</returns>
    public static int EnumBits(this Type type)
    {
        //get highest value in enum
        int maxValue = 0;
        // The cast to int[] only succeeds for enums whose underlying type is int. Any other
        // underlying type throws InvalidCastException.
        int[] vals = (int[])Enum.GetValues(type);
        if (vals == null)
        {
            return 0;
        }
        for (int i = 0; i < vals.Length; ++i)
        {
            if (vals[i] > maxValue)
                maxValue = vals[i];
        }

        // Negative values are ignored, since maxValue starts at 0, and the result is capped at 31.
        // Worked example: a highest value of 0 gives 0 bits, 1 gives 1, 2 gives 2, 4 gives 3 and 8
        // gives 4.
        int range = 0;
        int bits = 0;
        for (; range < maxValue && bits < 31; range = (int)System.Math.Pow(2, bits), bits++)
        {
        }

        return bits;
    }

    #endregion

    /// <summary>
    /// x is the heading in degrees, measured from +y toward +x. z is the elevation above the xy
    /// plane. Worked example: (1,0,0) gives (90, 0), and (0,0,1) gives (0, 90).
    /// </summary>
    public static Vector2 UnitToEuler(Vector3 unitVector)
    {
        float x = Mathf.Atan2(unitVector.x, unitVector.y) * Mathf.Rad2Deg;
        float z = Mathf.Atan2(unitVector.z, Mathf.Sqrt(unitVector.x * unitVector.x + unitVector.y * unitVector.y)) * Mathf.Rad2Deg;

        // The Vector3 converts implicitly to the Vector2 return type, which keeps x and z.
        return new Vector3(x, z);
    }

    public static bool IsShowing(this Dropdown dropdown)
    {
        // Relies on the name Dropdown gives to the list object it creates while open.
        Transform ddl = dropdown.transform.Find("Dropdown List");
        return ddl != null;
    }

    /// <summary>
    /// Order follows the collection's enumeration order, and a lookup walks the entries one by one.
    /// An index at or past Count, or a negative index, returns default(TValue).
    /// </summary>
    public static TValue ElementAtIndex<TKey, TValue>(
                this ICollection<KeyValuePair<TKey, TValue>> dict,
                int index)
    {
        if (dict.Count > index)
        {
            int i = 0;
            foreach (var item in dict)
            {
                if (i == index)
                {
                    return item.Value;
                }
                i++;
            }
        }

        return default(TValue);
    }

    #region Loading Screen
    public static void LoadLevel(this MonoBehaviour script, string levelName)
    {
        script.StartCoroutine(LoadMenu(levelName));
    }

    /// <summary>
    /// The coroutine only waits for the load to finish. The load itself carries on even if the
    /// coroutine stops, for example when the old scene unloads.
    /// </summary>
    private static IEnumerator LoadMenu(string levelName)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(levelName);
        while (!async.isDone) { yield return null; }
    }

    /// <summary>
    /// Returns the squared distance with no square root, so thresholds must be squared too. Worked
    /// example: red against black gives 1, and (0.5,0.5,0.5) against black gives 0.75.
    /// </summary>
    public static float ColorDistanceRGB(this Color color1, Color color2)
    {
        float exponent = 2;
        float distanceR = Mathf.Pow(color1.r - color2.r, exponent);
        float distanceG = Mathf.Pow(color1.g - color2.g, exponent);
        float distanceB = Mathf.Pow(color1.b - color2.b, exponent);

        return distanceR + distanceG + distanceB;
    }

    #endregion

    #region Shaders

    public static void SetChildShaderParam(Transform obj, string paramName, float value)
    {
        MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            // sharedMaterials edits the shared material assets, so every renderer using them
            // changes too. In the editor the change persists in the asset. Only MeshRenderer is
            // handled, and the recursion also reaches inactive children.
            Material[] sharedMats = meshRenderer.sharedMaterials;
            for (int i = 0; i < sharedMats.Length; i++)
            {
                sharedMats[i].SetFloat(paramName, value);
            }
        }
        foreach (Transform child in obj)
        {
            SetChildShaderParam(child, paramName, value);
        }
    }

    public static void SetChildShaderParam(Transform obj, string paramName, Vector2 value)
    {
        MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            // Vector2 and Vector3 are widened to Vector4, with the missing components set to 0.
            Material[] sharedMats = meshRenderer.sharedMaterials;
            for (int i = 0; i < sharedMats.Length; i++)
            {
                sharedMats[i].SetVector(paramName, value);
            }
        }
        foreach (Transform child in obj)
        {
            SetChildShaderParam(child, paramName, value);
        }
    }

    public static void SetChildShaderParam(Transform obj, string paramName, Vector3 value)
    {
        MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            Material[] sharedMats = meshRenderer.sharedMaterials;
            for (int i = 0; i < sharedMats.Length; i++)
            {
                sharedMats[i].SetVector(paramName, value);
            }
        }
        foreach (Transform child in obj)
        {
            SetChildShaderParam(child, paramName, value);
        }
    }

    public static void SetChildShaderParam(Transform obj, string paramName, Vector4 value)
    {
        MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            Material[] sharedMats = meshRenderer.sharedMaterials;
            for (int i = 0; i < sharedMats.Length; i++)
            {
                sharedMats[i].SetVector(paramName, value);
            }
        }
        foreach (Transform child in obj)
        {
            SetChildShaderParam(child, paramName, value);
        }
    }


    #endregion

    public static bool IsActive(this GameObject obj)
    {
        // Unity's == treats destroyed objects as null. activeInHierarchy is false if any ancestor
        // is inactive.
        return (obj != null && obj.activeInHierarchy);
    }

    #region Lookup Functions
    public static Resolution[] ValidResolutionList()
    {
        List<Resolution> validList = new List<Resolution>();

        Resolution[] systemRes = Screen.resolutions;
        // System order is kept. Every refresh rate of a supported size is added, so one size can
        // appear more than once. The result is empty when nothing matches.
        foreach (Resolution r in systemRes)
        {
            for (int i = 0; i < GameManager.Instance.SupportedResolutions.Length; i++)
            {
                if (r.width == GameManager.Instance.SupportedResolutions[i].Width && r.height == GameManager.Instance.SupportedResolutions[i].Height)
                {
                    validList.Add(r);
                    break;
                }
            }
        }

        return validList.ToArray();
    }
    #endregion
    #region Resolution
    /// <summary>
    /// These user32 imports only resolve in a Windows build. Calling them on another platform fails
    /// when the native library cannot be loaded.
    /// </summary>
    [DllImport("user32.dll")]
    static extern bool SetWindowPos(IntPtr hwnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);

    [DllImport("user32.dll")]
    static extern IntPtr FindWindow(string className, string windowName);

    /// <summary>
    /// Sequential layout keeps the four ints in the order user32 writes a rectangle.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct LPRECT
    {
        public int Left, Top, Right, Bottom;
    }

    [DllImport("user32.dll")]
    private static extern Boolean GetClientRect(IntPtr hwnd, out LPRECT lpRect);

    [DllImport("user32.dll")]
    private static extern Boolean GetWindowRect(IntPtr hwnd, out LPRECT lpRect);

    [DllImport("user32.dll")]
    private static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, int dwNewLong);

    /// <summary>
    /// The settings are stored before the coroutine starts because every step of
    /// CenterWindowPosition reads them from GameManager. Running it on GameManager keeps it alive
    /// even when the caller is destroyed or disabled.
    /// </summary>
    public static void SetResolution(int width, int height, WindowStyle window)
    {
        GameManager.Instance.Settings.ResolutionWidth = width;
        GameManager.Instance.Settings.ResolutionHeight = height;
        GameManager.Instance.Settings.Window = window;

        GameManager.Instance.StartCoroutine(CenterWindowPosition());
    }

    public static IEnumerator CenterWindowPosition()
    {
        if (GameManager.Instance.Settings.Window != WindowStyle.Fullscreen)
        {
            Screen.SetResolution(GameManager.Instance.Settings.ResolutionWidth, GameManager.Instance.Settings.ResolutionHeight, false);

            // Screen.SetResolution is applied later in the frame, so the coroutine waits a frame
            // before reading or moving the native window. Without these yields the window rects
            // would still hold the old size.
            yield return null;

            // The window is found by its exact title, so this depends on the build's window title
            // matching this string.
            IntPtr windowHandle = FindWindow(null, "Unearned Bounty");
            SetWindowPos(windowHandle, 0, 0, 0, 0, 0, 0x0001);

            if (GameManager.Instance.Settings.Window == WindowStyle.Windowed)
            {
                Screen.SetResolution(GameManager.Instance.Settings.ResolutionWidth, GameManager.Instance.Settings.ResolutionHeight, false);

                yield return null;

                LPRECT clientRect;

                GetClientRect(windowHandle, out clientRect);

                LPRECT windowRect;

                GetWindowRect(windowHandle, out windowRect);

                // Worked example: a 1296x759 window around a 1280x720 client area gives a border
                // of 16x39, because the client rect always starts at 0,0 and so its Right and
                // Bottom are its width and height.
                int borderWidth = (windowRect.Right - windowRect.Left) - clientRect.Right;

                int borderHeight = (windowRect.Bottom - windowRect.Top) - clientRect.Bottom;

                // Assumes the last entry of Screen.resolutions is the largest display mode and
                // uses it as the desktop size. The array must not be empty.
                int screenSizeX = Screen.resolutions[Screen.resolutions.Length - 1].width;
                int screenSizeY = Screen.resolutions[Screen.resolutions.Length - 1].height;

                int windowSizeX = windowRect.Right - windowRect.Left;
                int windowSizeY = windowRect.Bottom - windowRect.Top;

                // The client area is shrunk by the border so the whole window, border included,
                // matches the chosen size. For 1280x720 with a 16x39 border this requests
                // 1264x681.
                Screen.SetResolution(GameManager.Instance.Settings.ResolutionWidth - borderWidth, GameManager.Instance.Settings.ResolutionHeight - borderHeight, false);

                yield return null;

                // The position uses the window size measured before the shrink. Worked example:
                // 1296x759 window, 16x39 border, 1920x1080 screen gives x = -((1296 - 1920 - 16) /
                // 2) = 320 and y = -((759 - 1080 - 39) / 2) = 180, which centres the final
                // 1280x720 window.
                SetWindowPos(windowHandle, 0,
                  -((windowSizeX - screenSizeX - borderWidth) / 2), -((windowSizeY - screenSizeY - borderHeight) / 2),
                  0, 0, 0x0001);
            }
            else
            {
                // Borderless mode sizes the window to the full display rather than the chosen
                // resolution, then resizes and moves the native window to cover the screen.
                int screenWidth = Screen.resolutions[Screen.resolutions.Length - 1].width;
                int screenHeight = Screen.resolutions[Screen.resolutions.Length - 1].height;

                Screen.SetResolution(screenWidth, screenHeight, false);

                yield return null;

                SetWindowLong(windowHandle, -16, 1);

                SetWindowPos(windowHandle, 0, 0, 0, screenWidth, screenHeight, 0x0000 | 0x0040);
            }
        }
        else
        {
            // Fullscreen skips the native window calls altogether and lets Unity handle the mode.
            Screen.SetResolution(GameManager.Instance.Settings.ResolutionWidth, GameManager.Instance.Settings.ResolutionHeight, true);
        }

        yield return null;
    }
    #endregion
}
