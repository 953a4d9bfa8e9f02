/*
 * Reads commands from standard input, one per line, and drives the scenes frame by frame. Start
 * registers two scene builders, loads GameplayScene and steps one frame before the first command
 * is read. Run sends each command to key or tap input, a reflective call, a printout of every
 * Text, or a wait. Most commands are then followed by half a second of frames at thirty per
 * second. Call prefers clicking the button wired to the chosen method, so a hidden or
 * non-interactable button blocks it, as it would for a player.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The start: does Unity's part. Builds the scenes, steps frames and delivers the player's clicks, keys and taps.
public static class Program
{
    /// <summary>
    /// One frame step; Wait always advances time in whole frames of this length.
    /// </summary>
    const float Frame = 1f / 30f;

    public static void Main()
    {
        Start();
        string line;
        // Reading stops at end of input or when Run returns false after quit.
        while ((line = Console.ReadLine()) != null)
        {
            // A line it can't read says so in one line, as Unity's console prints an exception, and the next is read.
            try { if (!Run(line)) break; }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is OverflowException)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    public static void Start()
    {
        SceneManager.Register("GameplayScene", GameplayScene.Build);
        SceneManager.Register("CityScene", CityScene.Build);
        SceneManager.LoadScene("GameplayScene");
        Engine.Step(Frame);
    }

    // Runs one command, then lets half a second pass as a player's pace would. False after quit.
    public static bool Run(string line)
    {
        // Repeated spaces give no empty words, and a blank line is skipped with no echo and no
        // time passing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        Console.WriteLine("> " + line);
        switch (words[0])
        {
            case "call": Call(words); break;
            case "key": Input.SetKeyDown(Enum.Parse<KeyCode>(words[1])); break;
            case "tap": Input.SetMouseButtonDown(0, new Vector3(Number(words[1]), Number(words[2]), 0)); break;
            // Returns before the shared half-second wait, so only the requested time passes.
            case "wait": Wait(Number(words[1])); return true;
            case "show":
                foreach (Text text in Object.FindObjectsOfType(typeof(Text)))
                    Console.WriteLine("  [" + text.transform.parent?.name + "/" + text.name + "] " + text.text);
                return true;
            case "quit": Application.Quit(); return false;
            default: Console.WriteLine("unknown command: " + words[0]); return true;
        }
        Wait(0.5f);
        return true;
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Wait(float seconds)
    {
        // The half-frame margin keeps float drift from adding a step: for 0.5 s the bound is about
        // 0.483, so t runs 0 to 14/30 and exactly 15 frames pass.
        for (float t = 0; t < seconds - Frame / 2; t += Frame) Engine.Step(Frame);
    }

    // call <Component>[#n] <method> [args]: clicks the button wired to the n-th active component's method, else calls it.
    static void Call(string[] words)
    {
        var name = words[1].Split('#');
        // Without "#n" the first live component is used; a non-numeric n throws FormatException,
        // which Main reports.
        int n = name.Length > 1 ? int.Parse(name[1]) : 0;
        // The name is first tried as a full name in the game's assembly, then as a simple name
        // among the engine's types.
        var type = typeof(UICity).Assembly.GetType(name[0]) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == name[0]);
        // The first method with enough parameters wins, provided every parameter beyond the
        // supplied words is optional.
        var method = type?.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == words[2] && m.GetParameters().Length >= words.Length - 3 && m.GetParameters().Skip(words.Length - 3).All(p => p.IsOptional));
        if (method == null) { Console.WriteLine("unknown " + words[1] + " " + words[2]); return; }
        object target = null;
        if (!method.IsStatic)
        {
            var live = Object.FindObjectsOfType(type);
            if (n >= live.Length) { Console.WriteLine("no active " + words[1]); return; }
            target = live[n];
            Button hidden = null;
            foreach (var button in Buttons())
            {
                if (!button.onClick.Listeners.Any(l => l.Target == target && l.Method.Name == method.Name)) continue;
                // A hidden match is kept only as a fallback; the first active match is clicked or
                // refused, and either way the method is not called directly.
                if (!button.gameObject.activeInHierarchy) { hidden ??= button; continue; }
                if (button.interactable) button.onClick.Invoke();
                else Console.WriteLine("button " + button.name + " is not interactable");
                return;
            }
            // The method is called directly only when no button is wired to it at all.
            if (hidden != null) { Console.WriteLine("button " + hidden.name + " is not active"); return; }
        }
        var parameters = method.GetParameters();
        // Enums parse by member name and other types convert with invariant culture; missing words
        // take defaults, so "m 3" for m(int a, bool b = false) gives [3, false].
        var args = parameters.Select((p, i) => i + 3 < words.Length
            ? (p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, words[i + 3]) : Convert.ChangeType(words[i + 3], p.ParameterType, CultureInfo.InvariantCulture))
            : p.DefaultValue).ToArray();
        var result = method.Invoke(target, args);
        if (method.ReturnType != typeof(void)) Console.WriteLine("  = " + result);
    }

    // Every button in the loaded scenes, hidden ones too: walks down from the roots, which hold all that is active.
    static List<Button> Buttons()
    {
        var buttons = new List<Button>();
        foreach (Transform root in Object.FindObjectsOfType(typeof(Transform)))
        {
            // Children are walked from the roots, so inactive descendants that the search alone
            // would miss are still reached.
            if (root.parent == null) Collect(root, buttons);
        }
        return buttons;
    }

    static void Collect(Transform t, List<Button> buttons)
    {
        var button = t.GetComponent<Button>();
        if (button != null) buttons.Add(button);
        foreach (Transform kid in t) Collect(kid, buttons);
    }
}
