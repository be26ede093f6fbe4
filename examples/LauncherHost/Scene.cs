using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// The scene's components and Unity's calls on them: Awake and Start once, then Update frames
/// with Time.deltaTime on active objects, then OnDisable. Message methods may be private, so they
/// are found by reflection, as Unity does.
/// </summary>
internal sealed class Scene
{
    private readonly List<MonoBehaviour> _components = new List<MonoBehaviour>();
    private readonly Stopwatch _clock = Stopwatch.StartNew();
    private TimeSpan _lastFrame;

    public T Add<T>(GameObject gameObject) where T : MonoBehaviour, new()
    {
        T component = gameObject.AddComponent<T>();
        _components.Add(component);
        return component;
    }

    public TMPro.TextMeshProUGUI AddText(string name)
    {
        TMPro.TextMeshProUGUI text = Add<TMPro.TextMeshProUGUI>(new GameObject(name));
        text.text = "New Text";
        return text;
    }

    public void Start()
    {
        Send("Awake");
        Send("Start");
    }

    /// <summary>
    /// Runs frames of about frameSeconds each until done() holds or maxSeconds have passed.
    /// </summary>
    public void RunFrames(Func<bool> done, float frameSeconds, float maxSeconds, Action afterFrame)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < maxSeconds)
        {
            Thread.Sleep(TimeSpan.FromSeconds(frameSeconds));
            Frame();
            afterFrame();
        }
    }

    public void Frame()
    {
        TimeSpan now = _clock.Elapsed;
        Time.deltaTime = (float)(now - _lastFrame).TotalSeconds;
        _lastFrame = now;
        Send("Update");
    }

    public void Stop()
    {
        Send("OnDisable");
    }

    private void Send(string message)
    {
        foreach (MonoBehaviour component in _components.ToArray())
        {
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && component.gameObject.activeSelf)
            {
                method.Invoke(component, null);
            }
        }
    }
}
