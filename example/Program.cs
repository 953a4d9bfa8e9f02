using System;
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
    const float Frame = 1f / 30f;

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && Run(line)) { }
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
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        Console.WriteLine("> " + line);
        switch (words[0])
        {
            case "call": Call(words); break;
            case "key": Input.SetKeyDown(Enum.Parse<KeyCode>(words[1])); break;
            case "tap": Input.SetMouseButtonDown(0, new Vector3(Number(words[1]), Number(words[2]), 0)); break;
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
        for (float t = 0; t < seconds - Frame / 2; t += Frame) Engine.Step(Frame);
    }

    // call <Component>[#n] <method> [args]: clicks the n-th active button wired to that method, else calls it.
    static void Call(string[] words)
    {
        var name = words[1].Split('#');
        int n = name.Length > 1 ? int.Parse(name[1]) : 0;
        var type = typeof(UICity).Assembly.GetType(name[0]) ?? typeof(GameObject).Assembly.GetTypes().First(t => t.Name == name[0]);
        var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .First(m => m.Name == words[2] && m.GetParameters().Length >= words.Length - 3 && m.GetParameters().Skip(words.Length - 3).All(p => p.IsOptional));
        object target = null;
        if (!method.IsStatic)
        {
            var live = Object.FindObjectsOfType(type);
            if (n >= live.Length) { Console.WriteLine("no active " + words[1]); return; }
            target = live[n];
            var button = Object.FindObjectsOfType(typeof(Button)).Cast<Button>()
                .FirstOrDefault(b => b.onClick.Listeners.Any(l => l.Target == target && l.Method.Name == method.Name));
            if (button != null)
            {
                if (button.interactable) button.onClick.Invoke();
                else Console.WriteLine("button " + button.name + " is not interactable");
                return;
            }
        }
        var parameters = method.GetParameters();
        var args = parameters.Select((p, i) => i + 3 < words.Length
            ? (p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, words[i + 3]) : Convert.ChangeType(words[i + 3], p.ParameterType, CultureInfo.InvariantCulture))
            : p.DefaultValue).ToArray();
        var result = method.Invoke(target, args);
        if (method.ReturnType != typeof(void)) Console.WriteLine("  = " + result);
    }
}
