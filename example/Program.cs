// The start: builds the scene (Scene.cs), then plays the player's actions read from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text commands: Main hands each line to Do, which reaches Click and
/// ScreenText, and both of those use Shown, so a name only matches what the screen would show.
/// </summary>
public static class Program
{
    /// <summary>
    /// Blank lines and lines starting with # are skipped without an echo; any other line is echoed
    /// after "&gt; " and then run. An exception in one command is logged and reading goes on; end
    /// of input or a quit command both lead to EngineLoop.Quit.
    /// </summary>
    public static void Main()
    {
        Scene.Start();
        EngineLoop.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            try
            {
                if (!Do(line))
                    break;
            }
            catch (Exception e)
            {
                // MethodInfo.Invoke in the sroptions command wraps the called method's exception
                // in a TargetInvocationException, so unwrapping it logs the method's own exception
                // instead of the wrapper.
                Debug.LogException(e is System.Reflection.TargetInvocationException ? e.InnerException : e);
            }
        }
        EngineLoop.Quit();
    }

    // Runs one action; false when the player quits.
    public static bool Do(string line)
    {
        // Splits the line into the command word and the rest, so "click Play 2" gives "click" and
        // "Play 2". The line is already trimmed and not empty, so words[0] always exists.
        var words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        var arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "tap":
                Input.PressMouseButton(0);
                EngineLoop.Frame();
                break;
            case "click":
                if (!Click(arg))
                    Console.WriteLine("Nothing to click named '" + arg + "' on screen");
                EngineLoop.Frame();
                break;
            case "wait":
                // Uses the invariant culture, so "0.5" parses the same on any locale; an empty or
                // malformed value throws FormatException, which Main logs.
                EngineLoop.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "pause":
                EngineLoop.Focus(false);
                EngineLoop.Pause(true);
                break;
            case "resume":
                EngineLoop.Pause(false);
                EngineLoop.Focus(true);
                EngineLoop.Frame();
                break;
            case "quit":
                return false;
            case "sroptions":
                // Finds only a public method with exactly this case-sensitive name. It is invoked
                // with no arguments, so a method that takes parameters throws
                // TargetParameterCountException, which Main logs.
                var method = typeof(SROptions).GetMethod(arg);
                if (method == null)
                    Console.WriteLine("SROptions has no '" + arg + "'");
                else
                    method.Invoke(SROptions.Current, null);
                EngineLoop.Frame();
                break;
            case "screen":
                // Runs no frame, so the text reflects the state left by the last command.
                Console.Write(ScreenText());
                break;
            default:
                Console.WriteLine("Unknown command '" + words[0] + "': tap, click <name> [n], wait <seconds>, pause, resume, quit, sroptions <method>, screen");
                break;
        }
        return true;
    }

    // Shown: active in the hierarchy and under no hidden UIElement.
    public static bool Shown(GameObject go)
    {
        // Walks from the object up to the root; a UIElement with isVisible false on the object
        // itself or on any ancestor hides it, even though it is active.
        if (!go.activeInHierarchy)
            return false;
        for (var t = go.transform; t != null; t = t.parent)
        {
            var element = t.GetComponent<UIElement>();
            if (element != null && !element.isVisible)
                return false;
        }
        return true;
    }

    // Presses the shown button, toggle or UIButton of that name (the n-th one when several share it).
    public static bool Click(string arg)
    {
        // An optional second word is the zero-based index among shown objects of that name, so
        // "Play 1" clicks the second one; a second word that is not a number throws
        // FormatException.
        var parts = arg.Split(' ');
        int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == parts[0] && Shown(t.gameObject)).ToList();
        if (index >= found.Count)
            return false;
        var go = found[index].gameObject;
        var toggle = go.GetComponent<Toggle>();
        var button = go.GetComponent<Button>();
        var uiButton = go.GetComponent<UIButton>();
        var handler = go.GetComponent<IPointerClickHandler>();
        // The first case that fits wins. Because && binds tighter than ||, a Toggle or Button that
        // reaches the third test is non-interactable, so it only prints a message and returns
        // true, even when an interactable UIButton sits on the same object.
        if (toggle != null && toggle.IsInteractable())
            toggle.isOn = !toggle.isOn;
        else if (button != null && button.IsInteractable())
            button.onClick.Invoke();
        else if (toggle != null || button != null || uiButton != null && !uiButton.Interactable)
            Console.WriteLine(parts[0] + " is not interactable");
        else if (uiButton != null)
            uiButton.Click();
        else if (handler != null)
            handler.OnPointerClick(null);
        else
            return false;
        return true;
    }

    // What the screen shows: the visible UIElements and the active texts under them, and the HUD.
    public static string ScreenText()
    {
        // Each text goes under the elementName of the nearest UIElement on or above it, or under
        // HUD when there is none, giving lines like "[Menu] title: Hello | coins: 3"; empty texts
        // and texts named caption are skipped.
        var sb = new System.Text.StringBuilder();
        var groups = new Dictionary<string, List<string>>();
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (!Shown(text.gameObject) || string.IsNullOrEmpty(text.text) || text.name == "caption")
                continue;
            var element = text.GetComponentInParent<UIElement>();
            var group = element != null ? element.elementName : "HUD";
            if (!groups.ContainsKey(group))
                groups[group] = new List<string>();
            groups[group].Add(text.name + ": " + text.text);
        }
        foreach (var group in groups)
            sb.AppendLine("[" + group.Key + "] " + string.Join(" | ", group.Value));
        // Names every shown clickable object and marks the disabled ones, for example "[buttons]
        // Play, Shop (off)".
        var buttons = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => Shown(t.gameObject) && (t.GetComponent<Selectable>() != null || t.GetComponent<UIButton>() != null || t.GetComponent<IPointerClickHandler>() != null))
            .Select(t => t.name + (IsInteractable(t.gameObject) ? "" : " (off)"));
        sb.AppendLine("[buttons] " + string.Join(", ", buttons));
        return sb.ToString();
    }

    static bool IsInteractable(GameObject go)
    {
        var selectable = go.GetComponent<Selectable>();
        var uiButton = go.GetComponent<UIButton>();
        // A Selectable decides on its own. Without one, UIButton.Interactable decides, and an
        // object with only a click handler counts as interactable.
        return selectable != null ? selectable.IsInteractable() : uiButton == null || uiButton.Interactable;
    }
}
