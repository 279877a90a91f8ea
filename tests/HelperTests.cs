/*
 * Exercises the engine helper extensions on small hierarchies built with Make. Each test creates
 * named game objects, some of them inactive, attaches components, calls the helpers and asserts on
 * what they return or change. The base class prepares the host before each test and resets it
 * afterwards. Host.Step advances one frame where a helper's effect waits for the end of the frame.
 * The expected values also record each helper's rules: which objects a walk reaches, what a miss
 * returns and how numbers are derived.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Scene, UI, particle and shader helpers, and the small maths helpers.
/// </summary>
public class HelperTests : HostTest
{
    /// <summary>
    /// A is declared before B but has the larger value (5 against 1). The expected index 1 for A
    /// therefore shows that EnumIndex counts in value order (B=1, A=5), not in declaration order.
    /// </summary>
    private enum Unsorted
    {
        A = 5,
        B = 1
    }

    /// <summary>
    /// The combination One|Two has the value 3, which matches no declared member, and EnumIndex is
    /// expected to give -1 for it. EnumBits is expected to give 4 for these four members, whose
    /// highest value is 8.
    /// </summary>
    [Flags]
    private enum Bits
    {
        None = 0,
        One = 1,
        Two = 2,
        Eight = 8
    }

    /// <summary>
    /// The parent is set before SetActive, so an object made inactive still sits in its parent's
    /// hierarchy. With a null parent the object stays at the root.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    [Fact]
    public void InstantiateCopiesThePrefabAtTheRootOrUnderTheCaller()
    {
        Text caller = Make("Caller").AddComponent<Text>();
        caller.transform.position = new Vector3(5, 0, 0);
        GameObject prefab = Make("Sign");
        prefab.AddComponent<Text>().text = "open";
        prefab.transform.position = new Vector3(1, 2, 3);
        Host.MakePrefab(prefab);

        // The copy lands at the root, named with the "(Clone)" suffix, and carries the prefab's
        // text field.
        Text copy = caller.Instantiate<Text>(prefab);
        Assert.Equal("Sign(Clone)", copy.name);
        Assert.Equal("open", copy.text);
        Assert.Null(copy.transform.parent);

        // The world position (1,2,3) is kept under the caller at (5,0,0), so the local position is
        // (1-5, 2-0, 3-0) = (-4,2,3).
        Text child = caller.InstantiateAsChild<Text>(prefab);
        Assert.Same(caller.transform, child.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), child.transform.position);
        Assert.Equal(new Vector3(-4, 2, 3), child.transform.localPosition);

        GameObject orphan;
        // The prefab has no Button, so the call returns null, yet the copy is still made, handed
        // back through out and left active.
        Assert.Null(caller.Instantiate<Button>(prefab, out orphan));
        Assert.True(orphan.IsActive());
    }

    [Fact]
    public void PathAndParentLookupsWalkTheHierarchy()
    {
        Transform root = Make("Root").transform;
        Transform panel = Make("Panel", root, false).transform;
        Button button = Make("Button", panel).AddComponent<Button>();
        Text label = root.gameObject.AddComponent<Text>();

        // The lookup starts at the scene root and follows names down to the Button, passing
        // through the inactive Panel.
        Assert.Same(button, UnityEngineExtensions.GetComponentThroughPath<Button>("Root", "Panel", "Button"));
        // A first name that matches nothing gives null, both when starting from a transform and
        // when starting from the scene.
        Assert.Null(root.GetComponentThroughPath<Button>("Missing", "Button"));
        Assert.Null(UnityEngineExtensions.GetComponentThroughPath<Button>("Missing", "Button"));
        // With no names, the lookup returns the component on the starting transform itself.
        Assert.Same(label, root.GetComponentThroughPath<Text>());

        // The walk goes up from Button to Panel, which has no Text, and then to Root, which has
        // one.
        Assert.Same(label, button.GetParent<Text>());
        Assert.Same(label, button.GetParent<Text>("Root"));
        // Panel has the asked-for name but no Text, and Root has a Text but the wrong name, so the
        // result is null.
        Assert.Null(button.GetParent<Text>("Panel"));
        Assert.True(button.HasParent<Text>());
        // Panel's only parent, Root, carries a Text and no Button.
        Assert.False(panel.HasParent<Button>());
        Assert.True(button.HasParentNamed("Panel"));
        Assert.False(panel.HasParentNamed("Button"));
    }

    [Fact]
    public void HierarchyWalksReachInactiveChildren()
    {
        Transform root = Make("Root").transform;
        GameObject hidden = Make("Hidden", root, false);
        GameObject deep = Make("Deep", hidden.transform);
        root.gameObject.AddComponent<Text>();
        deep.AddComponent<Text>();

        // The count of two includes Root's own Text and Deep's Text, which sits under the inactive
        // Hidden.
        Assert.Equal(2, root.FindInChildren<Text>().Length);
        // The layer reaches Deep even though it sits under an inactive parent.
        root.gameObject.SetLayerRecursively(8);
        Assert.Equal(8, deep.layer);
        // Deep was made active, but its parent Hidden is not, so IsActive reads false for the
        // whole hierarchy.
        Assert.False(deep.IsActive());
        Assert.True(root.gameObject.IsActive());

        // The children go only at the end of the frame: right after the call one child is still
        // counted, and none remain after Host.Step.
        root.ClearTransform();
        Assert.Equal(1, root.childCount);
        Host.Step(Frame);
        Assert.Equal(0, root.childCount);
        Assert.False(hidden.IsActive());
    }

    [Fact]
    public void UiHelpersSetNavigationListenersAndReadTheDropdown()
    {
        Button me = Make("Root").AddComponent<Button>();
        Selectable left = Make("Left").AddComponent<Selectable>();
        Selectable right = Make("Right").AddComponent<Selectable>();
        Selectable up = Make("Up").AddComponent<Selectable>();
        Selectable down = Make("Down").AddComponent<Selectable>();

        // Each call switches the mode to Explicit and sets only its own direction, so the four
        // targets do not overwrite one another.
        me.AddLeftNavigationEvent(left);
        me.AddRightNavigationEvent(right);
        me.AddUpNavigationEvent(up);
        me.AddDownNavigationEvent(down);
        Assert.Equal(Navigation.Mode.Explicit, me.navigation.mode);
        Assert.Same(left, me.navigation.selectOnLeft);
        Assert.Same(right, me.navigation.selectOnRight);
        Assert.Same(up, me.navigation.selectOnUp);
        Assert.Same(down, me.navigation.selectOnDown);

        int clicks = 0;
        Button play = Make("Play", me.transform).AddComponent<Button>();
        // The lookup uses the path from the scene root. The second call names a missing button,
        // adds nothing and does not throw, so one Invoke counts a single click.
        UnityEngineExtensions.ApplyListenerToButton(() => clicks++, "Root", "Play");
        UnityEngineExtensions.ApplyListenerToButton(() => clicks++, "Root", "Missing");
        play.onClick.Invoke();
        Assert.Equal(1, clicks);

        Dropdown dropdown = Make("Choice").AddComponent<Dropdown>();
        // IsShowing is expected to turn true only once a child named "Dropdown List" exists under
        // the dropdown.
        Assert.False(dropdown.IsShowing());
        Make("Dropdown List", dropdown.transform);
        Assert.True(dropdown.IsShowing());
    }

    [Fact]
    public void ParticleAndShaderHelpersReachTheRightChildren()
    {
        ParticleSystem root = Make("Root").AddComponent<ParticleSystem>();
        ParticleSystem child = Make("Child", root.transform).AddComponent<ParticleSystem>();
        ParticleSystem grandchild = Make("Grandchild", child.transform).AddComponent<ParticleSystem>();
        ParticleSystem hidden = Make("Hidden", root.transform, false).AddComponent<ParticleSystem>();

        // Playing reaches the root and its direct children, including the inactive Hidden, but not
        // Grandchild two levels down.
        root.PlayAllAttached();
        Assert.True(root.isPlaying && child.isPlaying && hidden.isPlaying);
        Assert.False(grandchild.isPlaying);

        // Stopping skips the inactive Hidden, which keeps playing, and Enable then reaches
        // Grandchild, so it goes deeper than direct children.
        root.transform.DisableAllParticles();
        Assert.False(root.isPlaying || child.isPlaying);
        Assert.True(hidden.isPlaying);
        root.transform.EnableAllParticles();
        Assert.True(grandchild.isPlaying);

        Material near = new Material();
        Material far = new Material();
        root.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { near };
        hidden.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { far };
        // The float reaches the material of the inactive Hidden. The Vector2 (1,2) widens to
        // (1,2,0,0) through the implicit conversion to Vector4 and lands on the root's own
        // material.
        UnityEngineExtensions.SetChildShaderParam(root.transform, "_Glow", 0.5f);
        UnityEngineExtensions.SetChildShaderParam(root.transform, "_Offset", new Vector2(1, 2));
        Assert.Equal(0.5f, far.GetFloat("_Glow"));
        Assert.Equal(new Vector4(1, 2, 0, 0), near.GetVector("_Offset"));
    }

    [Fact]
    public void SmallHelpersComputeAsDocumented()
    {
        Assert.Equal(1, Unsorted.A.EnumIndex());
        Assert.Equal(-1, (Bits.One | Bits.Two).EnumIndex());
        Assert.Equal(4, typeof(Bits).EnumBits());
        Assert.Equal(Mathf.PI / 2, UnityEngineExtensions.AngleBetween(new Vector2(1, 1), new Vector2(1, 3)), 4);
        Assert.Equal(new Vector2(90, 0), UnityEngineExtensions.UnitToEuler(new Vector3(1, 0, 0)));
        Assert.Equal(new Vector2(0, 90), UnityEngineExtensions.UnitToEuler(new Vector3(0, 0, 1)));
        // 0.75 is 3 × 0.5², the sum of the squared RGB differences with no square root; both
        // alphas are 1.
        Assert.Equal(0.75f, new Color(0.5f, 0.5f, 0.5f).ColorDistanceRGB(new Color(0, 0, 0)), 4);

        Dictionary<string, int> dict = new Dictionary<string, int> { { "a", 1 }, { "b", 2 } };
        // Index 1 gives the second value in insertion order, 2.
        Assert.Equal(2, dict.ElementAtIndex(1));
        // An index past the end gives the default int, 0, rather than throwing.
        Assert.Equal(0, dict.ElementAtIndex(2));
    }

    [Fact]
    public void SwizzlesPickAndZeroComponentsAndShuffleKeepsElements()
    {
        Vector3 v = new Vector3(1, 2, 3);
        Assert.Equal(new Vector2(1, 3), v.SwizzleXZ());
        // The extra value 7 goes into y, and the Vector2's own y moves to z.
        Assert.Equal(new Vector3(1, 7, 2), new Vector2(1, 2).SwizzleXoY(7));
        Assert.Equal(new Vector3(1, 2, 0), new Vector2(1, 2).SwizzleXYo());
        Assert.Equal(new Vector4(1, 1, 2, 2), v.Swizzle4(UnityMathExtensions.CommonSwizzles.xxyy));
        // A Vector3 has no w, so w reads 0: z and z give 3 and 3, then w and w give 0 and 0.
        Assert.Equal(new Vector4(3, 3, 0, 0), v.Swizzle4(UnityMathExtensions.CommonSwizzles.zzww));
        // Letters are accepted in upper case. X gives 1, Z is missing on a Vector2 and gives 0,
        // and Y gives 2.
        Assert.Equal(new Vector3(1, 0, 2), new Vector2(1, 2).Swizzle3("XZY"));
        Assert.Equal(new Vector2(4, 3), new Vector4(1, 2, 3, 4).Swizzle2("wz"));

        int[] values = { 1, 2, 3, 4, 5, 6 };
        // Sorting after the shuffle restores 1 to 6, which shows that Shuffle only reorders
        // elements. Whether the order changed is not checked.
        values.Shuffle();
        Array.Sort(values);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, values);
    }
}
