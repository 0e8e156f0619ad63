/*
 * Starts the game as the engine would: the boot scene, then the player loop for a number of seconds
 * (the first argument, 3 by default), printing each scene it loads and the game's log.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 3f;
        EngineLoop.Reset(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH"));
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[host] scene loaded: " + scene.name + " (" + mode + ")");
        MetaPrefab.Boot();
        for (float t = 0f; t < seconds && !EngineLoop.QuitRequested; t += 1f / 60f) EngineLoop.Step(1f / 60f);
        Application.Quit();
        Console.WriteLine("[host] stopped after " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s");
    }
}
