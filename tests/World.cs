using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The host is one world for the whole process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh world in temporary folders, and the serialized fields that a scene file would set.</summary>
public static class World
{
    public static string PersistentDataPath { get; private set; }
    public static string DataPath { get; private set; }

    /// <summary>An empty world, as the start makes it, with no scene loaded.</summary>
    public static void Fresh()
    {
        string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        PersistentDataPath = Path.Combine(root, "persistent");
        DataPath = Path.Combine(root, "data");
        Directory.CreateDirectory(PersistentDataPath);
        Directory.CreateDirectory(DataPath);
        Host.Reset(PersistentDataPath, DataPath);
        Debug.Logged.Clear();
    }

    /// <summary>The world as the start boots it: its scenes registered and the first one loaded.</summary>
    public static void Boot()
    {
        Fresh();
        Program.Boot(PersistentDataPath, DataPath);
        Host.Frame();
    }

    public static void Set(object target, string field, object value) => Program.Set(target, field, value);

    public static T Get<T>(object target, string field)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
                return (T)info.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>A UI child object under the parent holding the component, as a scene's hierarchy would.</summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.AddComponent<RectTransform>();
        child.transform.SetParent(parent.transform, false);
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    public static T Child<T>(Component parent, string name) where T : Component => Child<T>(parent.gameObject, name);

    /// <summary>A new object with the component, inactive until the fields are set, as a scene would load it.</summary>
    public static T Make<T>(string name = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }
}
