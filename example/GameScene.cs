// The host's part: builds in code what the game's Unity scene would hold.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the example scene. The core (camera, ground, player root) is here; each area adds its
/// part in its own file (GameScene.Area.cs). Top-level objects are made inactive and switched on
/// together at the end, so every component's serialized fields are set before its Awake, as when
/// Unity loads a scene.
/// </summary>
public static partial class GameScene
{
    static readonly List<GameObject> s_roots = new List<GameObject>();

    public static GameObject Camera { get; private set; }
    public static GameObject Ground { get; private set; }
    public static GameObject Player { get; private set; }

    /// <summary>The UI root, shared by the areas' screens (made on first use).</summary>
    public static GameObject UI
    {
        get { return GameObject.Find("UI") ?? Root("UI"); }
    }

    /// <summary>Inactive holder of the prefabs: nothing in them runs, and their clones come out active.</summary>
    public static GameObject Prefabs { get; private set; }

    /// <summary>Builds the whole scene on a reset engine.</summary>
    public static void Build()
    {
        s_roots.Clear();
        Prefabs = new GameObject("Prefabs");
        Prefabs.SetActive(false);
        Camera = Root("Main Camera");
        Camera.tag = "MainCamera";
        Camera.AddComponent<Camera>();
        Camera.transform.position = new Vector3(0f, 2f, -6f);

        Ground = Root("Ground");
        BoxCollider ground = Ground.AddComponent<BoxCollider>();
        ground.center = new Vector3(0f, -0.5f, 0f);
        ground.size = new Vector3(40f, 1f, 40f);

        Player = Root("Player");

        // Each area's part, in scene order (empty until its file exists).
        BuildInterface();
        BuildPlayer();
        BuildMotion();
        BuildCombat();
        BuildWater();
        BuildHorse();
        BuildCreatures();
        BuildDialogue();
        BuildSkillScreen();
        BuildInventory();
        BuildAttributes();
        BuildSaving();
        foreach (GameObject root in s_roots) root.SetActive(true);
    }

    static partial void BuildInterface();
    static partial void BuildWater();
    static partial void BuildPlayer();
    static partial void BuildMotion();
    static partial void BuildCombat();
    static partial void BuildHorse();
    static partial void BuildCreatures();
    static partial void BuildDialogue();
    static partial void BuildSkillScreen();
    static partial void BuildInventory();
    static partial void BuildAttributes();
    static partial void BuildSaving();

    /// <summary>A top-level scene object, switched on when the scene is complete.</summary>
    public static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        s_roots.Add(go);
        return go;
    }

    /// <summary>A child object under the given parent.</summary>
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>Sets a serialized field, as the inspector would.</summary>
    public static T Set<T>(T target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return target; }
        }
        throw new ArgumentException("no field " + field + " on " + target.GetType().Name);
    }
}
