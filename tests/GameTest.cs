/*
 * Base of the tests: a fresh engine stand-in (objects, scenes, input, time) with a temporary
 * persistentDataPath, and the game's static event hub emptied. Tests run one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> logs = new List<string>();

    protected GameTest()
    {
        EngineLoop.Reset(dataPath);
        ((IDictionary)typeof(EventManager).GetField("events", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type) { logs.Add(type == LogType.Log ? condition : type + ": " + condition); }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    /// <summary>Runs frames of 1/60 s for the given time.</summary>
    protected static void Run(float seconds) { EngineLoop.Run(seconds); }

    protected static void Frame() { EngineLoop.Step(1f / 60f); }

    /// <summary>An interpolator on its own object, at the given value.</summary>
    protected internal static Interpolator Interp(float value = 0f)
    {
        Interpolator i = new GameObject("Interp").AddComponent<Interpolator>();
        i.Value = value;
        return i;
    }

    protected static void Set(object target, string field, object value) { MetaPrefab.Set(target, field, value); }

    protected static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>A clip of the given length (one curve), held by the animation when one is given.</summary>
    protected internal static AnimationClip Clip(string name, float length = 1f, Animation anim = null)
    {
        AnimationClip clip = new AnimationClip { name = name };
        clip.SetCurve("", typeof(Transform), "x", AnimationCurve.Linear(0f, 0f, length, 1f));
        if (anim)
        {
            anim.AddClip(clip, name);
        }
        return clip;
    }

    /// <summary>An event a clip holds: the engine calls the function on the playing object at that time.</summary>
    protected internal static AnimationEvent At(float time, string function, string parameter = null)
    {
        return new AnimationEvent { time = time, functionName = function, stringParameter = parameter };
    }

    /// <summary>The event-to-message listener a scene would hold on an object.</summary>
    protected static SendMessageOnEvent Listen(GameObject obj, Events evt, string message)
    {
        SendMessageOnEvent som = obj.AddComponent<SendMessageOnEvent>();
        som.eventName = evt;
        som.message = message;
        som.Register();
        return som;
    }
}
