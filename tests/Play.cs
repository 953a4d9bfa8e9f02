/*
 * Gives each test a fresh game: the constructor points PlayerPrefs at a temp file for this
 * process, lets the engine run, destroys every root object, clears prefs and start flags, captures
 * console output and starts the program. Tests then drive the game through Do, which hands each
 * command string to Program.Run, and read the scene with Find, Texts and Shown. Parallel tests are
 * turned off because every test shares the one engine, scene and prefs file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the start does, from fresh PlayerPrefs, and plays it by the start's commands.
public abstract class Play
{
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs"));
        for (int i = 0; i < 10; i++) Engine.Step();
        foreach (Transform t in Object.FindObjectsOfType(typeof(Transform))) if (t.parent == null) Object.Destroy(t.gameObject);
        // Object.Destroy takes effect at the end of a frame, so one more step is needed before the
        // old objects are gone.
        Engine.Step();
        PlayerPrefs.DeleteAll();
        Var.startGameFromCity = Var.did_see_main_menu = GameplayController.autoStartNext = false;
        Console.SetOut(output);
        Program.Start();
    }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands) Program.Run(command);
    }

    /// <summary>
    /// n counts from zero in FindObjectsOfType's order, and ElementAt throws when fewer than n + 1
    /// objects exist.
    /// </summary>
    protected static T Find<T>(int n = 0) where T : Object => Object.FindObjectsOfType(typeof(T)).Cast<T>().ElementAt(n);

    protected static string[] Texts() => Object.FindObjectsOfType(typeof(Text)).Cast<Text>().Select(t => t.text).ToArray();

    protected static bool Shown(string text) => Texts().Any(t => t.Contains(text));

    // Plays level 1 (four tiles in a row) to its end.
    protected void WinLevel() => Do("call UIMenu OnPlayClick", "key RightArrow", "key RightArrow", "key RightArrow");

    protected void ToCity() => Do("call UIMenu OnCityClick", "wait 1");
}
