// The game's start: loads the scene and runs frames driven by typed commands, one a line on
// standard input, until the input ends. The commands are in the README.
using System;
using System.Globalization;
using System.Linq;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        MainScene.Load();
        string line;
        // Each line is handled on its own. ReadLine gives null at the end of input, which ends the
        // program.
        while ((line = Console.ReadLine()) != null)
            Do(line);
    }

    public static void Do(string line)
    {
        // Dropping empty entries allows runs of spaces. A blank line, or one whose first word
        // starts with #, is skipped.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
            return;
        // Any failure, such as a missing word, a bad number or an unknown name, prints "? ", the
        // line and the message, and reading goes on.
        try
        {
            switch (w[0])
            {
                case "attach": InputManager.Attach(new InputDevice(w[1])); break;
                case "detach": InputManager.Detach(Pad(w[1])); break;
                // press holds the controls for exactly one frame and releases them on the next, so
                // a check for a fresh press sees it during the first frame.
                case "press": Hold(w, true); Engine.Frame(); Hold(w, false); Engine.Frame(); break;
                case "hold": Hold(w, true); break;
                case "release": Hold(w, false); break;
                // Invariant culture makes "0.5" parse the same way under any locale.
                case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
                case "touch": Engine.Touch(Find(w[1]), Find(w[2]), true); break;
                case "untouch": Engine.Touch(Find(w[1]), Find(w[2]), false); break;
                case "bump": Engine.Bump(Find(w[1]), Find(w[2])); break;
                case "show": Show(); break;
                default: throw new ArgumentException("unknown command");
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("? " + line + ": " + e.Message);
        }
    }

    static void Hold(string[] w, bool down)
    {
        // Word 1 names the device: "keys" for the keyboard, or else a pad's name. Each later word
        // must be the name of a Key or InputControlType member, and Enum.Parse throws on anything
        // else.
        foreach (string control in w.Skip(2))
            if (w[1] == "keys")
                InputManager.HoldKey(Enum.Parse<Key>(control), down);
            else
                Pad(w[1]).Hold(Enum.Parse<InputControlType>(control), down);
    }

    static InputDevice Pad(string name)
    {
        return InputManager.Devices.Find(d => d.name == name) ?? throw new ArgumentException("no pad " + name);
    }

    /// <summary>The active object of that name; NAME#2 is the second.</summary>
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        // For "Rock#2", nth is 2, and ElementAtOrDefault(1) picks the second active Rock in
        // Engine.objects order, which is creation order.
        int nth = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        return Engine.objects.Where(g => g.activeInHierarchy && g.name == parts[0]).ElementAtOrDefault(nth - 1)
            ?? throw new ArgumentException("no active object " + name);
    }

    static void Show()
    {
        Console.WriteLine("== " + GameController.state + ", fall " + BackgroundController.inst.gameProgress.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (GameObject root in Engine.objects.Where(g => g.transform.parent == null))
            Show(root, "");
    }

    static void Show(GameObject g, string indent)
    {
        if (!g.activeInHierarchy)
            return;
        // The world position is cast to Vector2 to drop z.
        string line = indent + g.name + " " + (Vector2)g.transform.position;
        Text text = g.GetComponent<Text>();
        TextMeshProUGUI tmp = g.GetComponent<TextMeshProUGUI>();
        Image image = g.GetComponent<Image>();
        SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
        if (text != null)
            line += " \"" + text.text + "\"";
        if (tmp != null)
            line += " \"" + tmp.text + "\"";
        // Disabled images and renderers are left out of the line.
        if (image != null && image.enabled)
            line += " [" + image.sprite?.name + " " + image.color + "]";
        if (sprite != null && sprite.enabled)
            line += " [" + sprite.sprite.name + " " + sprite.color + "]";
        Console.WriteLine(line);
        // Children are found by scanning every object, so they print in creation order, and an
        // inactive object hides its whole subtree.
        foreach (GameObject child in Engine.objects.Where(o => o.transform.parent == g.transform))
            Show(child, indent + "  ");
    }
}
