// The host: plays the engine's part for the game's scripts. It sets the data folders, loads the
// scenes built in Scenes.cs, and reads one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "data");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try { Run(line); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException || e is NullReferenceException)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
    }

    /// <summary>A start of the game: data folders set, scenes registered, "Menu" loaded.</summary>
    public static void Start(string dataPath)
    {
        Engine.Start(dataPath);
        Scenes.Register();
        Engine.LoadScene("Menu");
    }

    /// <summary>Words split at spaces; double quotes keep spaces inside a word.</summary>
    static List<string> Split(string line)
    {
        var words = new List<string>();
        var word = new System.Text.StringBuilder();
        bool quoted = false, started = false;
        foreach (char ch in line + " ")
        {
            if (ch == '"') { quoted = !quoted; started = true; }
            else if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (started) words.Add(word.ToString());
                word.Clear();
                started = false;
            }
            else { word.Append(ch); started = true; }
        }
        return words;
    }

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    static T Get<T>(string name) where T : Component =>
        Find(name).GetComponent<T>() ?? throw new ArgumentException($"{name} has no {typeof(T).Name}");

    /// <summary>Runs the game's code under a command; an exception it throws is logged, as the frame loop does.</summary>
    static void Game(Action action)
    {
        try { action(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    public static void Run(string line)
    {
        List<string> w = Split(line);
        if (w.Count == 0) return;
        string Arg(int i) => w.Count > i ? w[i] : throw new ArgumentException("missing argument for " + w[0]);
        switch (w[0])
        {
            case "frames": Engine.Step(int.Parse(Arg(1))); break;
            case "press": Engine.Press(Enum.Parse<KeyCode>(Arg(1))); break;
            case "hold": Engine.Hold(Enum.Parse<KeyCode>(Arg(1))); break;
            case "release": Engine.Release(Enum.Parse<KeyCode>(Arg(1))); break;
            case "mouse": Engine.MoveMouse(float.Parse(Arg(1), CultureInfo.InvariantCulture), float.Parse(Arg(2), CultureInfo.InvariantCulture)); break;
            case "send": Send(Find(Arg(1)), Arg(2), w.Count > 3 ? w[3] : null); break;
            case "type":
                TMP_InputField field = Get<TMP_InputField>(Arg(1));
                string text = w.Count > 2 ? w[2] : "";
                Game(() => { field.text = text; field.onEndEdit.Invoke(text); });
                break;
            case "toggle":
                Toggle toggle = Get<Toggle>(Arg(1));
                bool on = Arg(2) == "on";
                Game(() => toggle.isOn = on);
                break;
            case "slider":
                Slider slider = Get<Slider>(Arg(1));
                float value = float.Parse(Arg(2), CultureInfo.InvariantCulture);
                Game(() => slider.value = value);
                break;
            case "click": Game(Get<Button>(Arg(1)).onClick.Invoke); break;
            case "show":
                foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects()) Show(root, 0);
                break;
            case "quit": Engine.Quit(); break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }

    /// <summary>As a UI button does: the argument is converted to the type the method takes.</summary>
    static void Send(GameObject target, string method, string arg)
    {
        if (arg == null) { target.SendMessage(method); return; }
        Type type = target.GetComponents<Component>()
            .SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.Name == method && m.GetParameters().Length == 1)
            .Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault() ?? throw new ArgumentException($"{target.name} has no {method} with an argument");
        object value;
        if (arg.StartsWith("@")) value = Find(arg.Substring(1)).GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
        else if (type == typeof(string)) value = arg;
        else value = Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        target.SendMessage(method, value);
    }

    static void Show(GameObject go, int depth)
    {
        if (!go.activeSelf) return;
        string text = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<TMP_InputField>()?.text;
        Color? colour = go.GetComponent<SpriteRenderer>()?.color ?? go.GetComponent<TMP_Text>()?.color;
        Vector3 p = go.transform.position;
        Console.WriteLine($"{new string(' ', depth * 2)}{go.name} ({p.x:0.##}, {p.y:0.##}){(text != null ? " \"" + text.Replace("\n", "\\n") + "\"" : "")}" +
            (colour.HasValue && !colour.Value.Equals(Color.white) ? " " + colour.Value : ""));
        for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, depth + 1);
    }
}
