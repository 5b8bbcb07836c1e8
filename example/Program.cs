/*
 * Drives the game from the console. After DotsScene.Build and one frame, each input line is split
 * on spaces and handled by Run. Run passes touches, keys, tilts, waits and pause messages to Host
 * and then advances a 1/60 s frame. Press calls a component method found by reflection, in place
 * of a button tap. Show prints the open menu, GameControl's counters, the visible labels, the hand
 * and the active dots, reading two private fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game as Unity's player would: builds the scene, runs frames through the engine
/// stand-in, and takes one command a line from standard input (see README).
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameControl gameControl = DotsScene.Build();
        Host.Frame(1f / 60);
        Console.WriteLine("Commands: do <object> <Component>.<Method> [arg], touch [x y], key Escape, tilt FaceDown|FaceUp, wait <s>, pause, resume, show, quit");
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Words are split on single spaces, so two spaces in a row give an empty word and the
            // object or type lookup fails.
            if (line.Trim() != string.Empty && !Run(line.Trim().Split(' '), gameControl)) Console.WriteLine("Unknown command: " + line);
        }
        if (!Host.QuitRequested) Application.Quit();
    }

    /// <summary>
    /// Returns false for an unknown or malformed command. Commands that act on the game fall
    /// through to one more 1/60 s frame, while wait, show and quit return before it.
    /// </summary>
    static bool Run(string[] words, GameControl gameControl)
    {
        switch (words[0])
        {
            case "do":
                if (words.Length < 3) return false;
                // Every word after the target is joined back with spaces into one argument, so do
                // A B.C hello world passes hello world.
                Press(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                break;
            case "touch":
                // Exactly two numbers set the touch point, and any other count releases it.
                // Invariant culture means 0.5 parses with a dot in any locale.
                Host.SetTouch(words.Length == 3 ? new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)) : (Vector2?)null);
                break;
            case "key":
                // Enum.TryParse is case-sensitive here, so Escape works and escape does not.
                if (words.Length < 2 || !Enum.TryParse(words[1], out KeyCode key)) return false;
                Host.PressKey(key);
                break;
            case "tilt":
                if (words.Length < 2 || !Enum.TryParse(words[1], out DeviceOrientation orientation)) return false;
                Host.SetOrientation(orientation);
                break;
            case "wait":
                Host.Wait(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f, true);
                return true;
            case "pause":
            case "resume":
                Host.Broadcast("OnApplicationPause", words[0] == "pause");
                break;
            case "show":
                Show(gameControl);
                return true;
            case "quit":
                Application.Quit();
                return true;
            default:
                return false;
        }
        Host.Frame(1f / 60);
        return true;
    }

    /// <summary>A button press: a public method of a component on an active object.</summary>
    static void Press(string objectName, string target, string argument)
    {
        GameObject go = GameObject.Find(objectName);
        string[] parts = target.Split('.');
        // Only a target of exactly two parts works. The type is looked up by full name, so only
        // types outside any namespace match.
        Type type = parts.Length == 2 ? typeof(GameControl).Assembly.GetType(parts[0]) : null;
        Component component = go && type != null ? go.GetComponent(type) : null;
        // GameObject.Find sees only active objects. The first public method with the name and with
        // no parameter, or with one when an argument was given, is taken.
        MethodInfo method = component ? type.GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (argument == null ? 0 : 1)) : null;
        if (method == null)
        {
            Console.WriteLine("Nothing to press: " + objectName + " " + target);
            return;
        }
        object[] args = argument == null ? null : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            method.Invoke(component, args);
        }
        catch (TargetInvocationException e)
        {
            // Invoke wraps the method's own exception. Logging the inner one shows the real error
            // and keeps the command loop going.
            Debug.LogException(e.InnerException);
        }
    }

    static void Show(GameControl gameControl)
    {
        Menu menu = UnityEngine.Object.FindObjectOfType<Menu>();
        // currentMenu is private and read by name, so renaming it in Menu makes GetField return
        // null and Show fail.
        object open = typeof(Menu).GetField("currentMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
        Console.WriteLine("menu: " + open + "   stars: " + gameControl.stars + "   score: " + gameControl.score + "   mode: " + gameControl.mode
            + "   state: " + gameControl.state + "   theme: " + gameControl.currentTheme.name);
        foreach (Text text in gameControl.GetComponentsInChildren<Text>())
        {
            // Menus still fading out are left out.
            Transform inMenu = text.transform;
            while (inMenu.parent != null && inMenu.parent != menu.transform) inMenu = inMenu.parent;
            // A text is kept only if it is non-empty and lies outside the Menu object, in the open
            // menu, or in Overlay. Score climbs to Game, so it shows only while Game is open.
            if (text.text == string.Empty || inMenu.parent != null && inMenu.name != (string)open && inMenu.name != "Overlay") continue;
            string name = text.name == "Text" ? text.transform.parent.name : text.name;
            Console.WriteLine("  " + name + ": " + text.text.Replace("\n", " "));
        }
        Hand hand = UnityEngine.Object.FindObjectOfType<Hand>();
        if (hand.hand.activeSelf) Console.WriteLine(Place("  hand at", hand.transform.position));
        var line = (List<Dot>)typeof(GameControl).GetField("lineDots", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gameControl);
        // GetComponentsInChildren skips inactive objects by default, so neither pooled dots nor
        // the dot prefab are listed.
        foreach (Dot dot in gameControl.GetComponentsInChildren<Dot>())
            Console.WriteLine(Place("  dot " + dot.type + " at", dot.transform.position) + (line.Contains(dot) ? " (in line)" : ""));
    }

    static string Place(string what, Vector3 position)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(position);
        return string.Format(CultureInfo.InvariantCulture, "{0} {1:F0} {2:F0}", what, p.x, p.y);
    }
}
