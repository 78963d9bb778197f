using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the Unity host's part. It builds the scene, runs the player loop and reads one
/// command a line from standard input (see Execute).
/// </summary>
public static class Program
{
    /// <summary>
    /// Options: --data DIR (persistentDataPath and dataPath, default save/), --demo, --dev.
    /// </summary>
    public static void Main(string[] args)
    {
        string data = "save";
        bool demo = false;
        bool dev = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": data = args[++i]; break;
                case "--demo": demo = true; break;
                case "--dev": dev = true; break;
            }
        }
        Directory.CreateDirectory(data);
        Application.persistentDataPath = Application.dataPath = Path.GetFullPath(data);
        Content.WriteScriptFiles(Application.dataPath);
        Scene.Build(demo, dev);
        Host.Frame();

        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Execute(line);
            if (output != "")
            {
                Console.WriteLine(output);
            }
        }
    }

    /// <summary>
    /// Runs one command and returns what to print: the screen for `screen`, an error line for an
    /// unknown command or a name not found, else "". Input commands run one frame after queuing.
    /// A NAME is an active object's name (a clone's without "(Clone)"), or a button's own label,
    /// any case; `NAME N` takes the N-th in hierarchy order. `drag NAME -> TARGET` (or
    /// `drag NAME TARGET` for one-word names) drops NAME on TARGET.
    /// </summary>
    public static string Execute(string line)
    {
        string[] parts = line.Trim().Split(' ', 2);
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "":
            case "quit":
                return "";
            case "wait":
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    return "not a number: " + rest;
                }
                Host.Run(seconds);
                return "";
            case "screen":
                return Host.DescribeScreen(Scene.stage).TrimEnd();
            case "hold":
            case "release":
            case "key":
                if (!Enum.TryParse(rest, true, out KeyCode key))
                {
                    return "unknown key: " + rest;
                }
                if (parts[0] == "hold") { Host.HoldKey(key); return ""; }
                if (parts[0] == "release") { Host.ReleaseKey(key); return ""; }
                Host.PressKey(key);
                break;
            case "click":
            case "down":
            case "up":
                GameObject target = Find(rest);
                if (target == null)
                {
                    return "not found: " + rest;
                }
                if (parts[0] == "click") Host.Click(target);
                else if (parts[0] == "down") Host.PointerDown(target);
                else Host.PointerUp(target);
                break;
            case "drag":
                string[] ends = rest.Contains(" -> ") ? rest.Split(" -> ") : rest.Split(' ');
                if (ends.Length != 2)
                {
                    return "usage: drag NAME -> TARGET";
                }
                GameObject source = Find(ends[0].Trim());
                GameObject destination = Find(ends[1].Trim());
                if (source == null || destination == null)
                {
                    return "not found: " + (source == null ? ends[0] : ends[1]);
                }
                Host.Drag(source, destination);
                break;
            case "slide":
                int space = rest.LastIndexOf(' ');
                GameObject slider = space > 0 ? Find(rest.Substring(0, space)) : null;
                if (slider == null || slider.GetComponent<Slider>() == null)
                {
                    return "not found: " + rest;
                }
                if (!float.TryParse(rest.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                {
                    return "not a number: " + rest.Substring(space + 1);
                }
                slider.GetComponent<Slider>().value = value;
                break;
            case "gui":
                Host.PressGui(rest);
                break;
            case "type":
                Host.TypeGui(rest);
                break;
            default:
                return "unknown command: " + parts[0];
        }
        Host.Frame();
        return "";
    }

    /// <summary>
    /// "NAME N" is the N-th match; a name that itself ends in a number is tried whole as well.
    /// </summary>
    static GameObject Find(string spec)
    {
        int space = spec.LastIndexOf(' ');
        if (space > 0 && int.TryParse(spec.Substring(space + 1), out int n) && n > 0)
        {
            List<GameObject> numbered = FindAll(spec.Substring(0, space));
            if (numbered.Count >= n)
            {
                return numbered[n - 1];
            }
        }
        List<GameObject> found = FindAll(spec);
        return found.Count > 0 ? found[0] : null;
    }

    static List<GameObject> FindAll(string name)
    {
        var found = new List<GameObject>();
        Collect(GameObject.FindWithTag("Content").transform, name, found);
        return found;
    }

    static void Collect(Transform trans, string name, List<GameObject> found)
    {
        if (!trans.gameObject.activeSelf)
        {
            return;
        }
        if (Matches(trans.gameObject, name))
        {
            found.Add(trans.gameObject);
        }
        for (int i = 0; i < trans.childCount; i++)
        {
            Collect(trans.GetChild(i), name, found);
        }
    }

    static bool Matches(GameObject obj, string name)
    {
        string own = obj.name.EndsWith("(Clone)") ? obj.name.Substring(0, obj.name.Length - "(Clone)".Length) : obj.name;
        Text label = obj.GetComponent<Text>();
        return string.Equals(own, name, StringComparison.OrdinalIgnoreCase)
            || obj.GetComponent<Button>() != null && label != null && string.Equals(label.text, name, StringComparison.OrdinalIgnoreCase);
    }
}
