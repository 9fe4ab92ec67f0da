/*
 * Gives every test a reset engine and empty PlayerPrefs, plus helpers to advance time, find or add
 * components and capture console output. Parallel test runs are turned off because that state is
 * static and shared.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world and empty PlayerPrefs.
/// </summary>
public abstract class World
{
    protected World()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
    }

    protected static void Wait(float seconds) => EngineHost.Run(seconds);

    protected static T Find<T>(string name) => EngineHost.Find(name).GetComponent<T>();

    protected static T Add<T>(GameObject gameObject, Action<T> setup) where T : Component
    {
        T component = gameObject.AddComponent<T>();
        setup(component);
        return component;
    }

    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // The previous writer is restored in finally, so a throwing action cannot leave the
        // console redirected.
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
