using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A scene loaded by the host's own loader for one test, with its own data folder; disposing it
/// destroys the scene's objects.
/// </summary>
sealed class TestScene : IDisposable
{
    readonly List<GameObject> m_Objects;

    public string DataFolder { get; } = RepoPaths.NewTempFolder();

    /// <summary>The given objects, or the builder's own scene when none are given.</summary>
    public TestScene(params (string Name, Type[] Components)[] scene)
    {
        Environment.SetEnvironmentVariable(Application.DataRootVariable, DataFolder);
        m_Objects = scene.Length == 0 ? WorldBuilder.Player.Scene.Load() : WorldBuilder.Player.Scene.Load(scene);
        FrameLoop.Step();
    }

    public T Get<T>() => m_Objects.SelectMany(o => o.GetComponentsInChildren<T>(true)).First();

    /// <summary>Runs frames until the condition holds, at most the given time on the loop's clock.</summary>
    public static void RunUntil(Func<bool> condition, float seconds = 30)
    {
        for (float end = Time.time + seconds; !condition() && Time.time < end;)
            FrameLoop.Step();
        Xunit.Assert.True(condition(), "condition not met in time");
    }

    /// <summary>The first element of the type under the root whose text is the given one.</summary>
    public static T FindByText<T>(UnityEngine.UIElements.VisualElement root, string text) where T : UnityEngine.UIElements.TextElement
    {
        if (root is T element && element.text == text)
            return element;
        return root.Children().Select(child => FindByText<T>(child, text)).FirstOrDefault(found => found != null);
    }

    /// <summary>Unloads the scene: its objects and every object the program made while it ran.</summary>
    public void Dispose()
    {
        foreach (GameObject gameObject in m_Objects.Concat(UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject)))
            UnityEngine.Object.Destroy(gameObject);
        FrameLoop.Step();
    }
}
