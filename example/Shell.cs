/*
 * Runs one typed command against the live scene and returns a text reply. Execute splits off the
 * command word and passes the rest to a handler. Show lists the active hierarchy with tap paths
 * that Find can resolve, because Print and Find number siblings that share a name in the same way.
 * Tap, type and key each advance one Engine.Frame after acting, so the next show reflects the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The typed commands of the start: show, tap PATH, drag PATH DX DY, type PATH TEXT, key NAME, wait SECONDS.
/// A path names active objects from a root down, "/"-separated; "Name#2" picks the third of
/// several siblings with that name.
/// </summary>
public static class Shell
{
    public static string Execute(string line)
    {
        // The line is split into at most two parts, with empties dropped, so a blank line yields
        // nothing and returns an empty reply.
        var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return "";
        }
        var rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "show":
                return Show();
            case "tap":
                return Tap(rest);
            case "drag":
                return Drag(rest);
            case "type":
                return Type(rest);
            case "key":
                // Parsing ignores case, so "key escape" gives KeyCode.Escape.
                if (!Enum.TryParse(rest, true, out KeyCode key))
                {
                    return "no key " + rest;
                }
                Engine.PressKey(key);
                Engine.Frame();
                return "pressed " + key;
            case "wait":
                // The seconds are parsed with the invariant culture, so "0.5" always means half a
                // second. Text that is not a number throws.
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return "";
            default:
                return "commands: show, tap PATH, drag PATH DX DY, type PATH TEXT, key NAME, wait SECONDS, quit";
        }
    }

    private static string Show()
    {
        var text = new StringBuilder();
        foreach (var root in Engine.Roots.Where(r => r.activeInHierarchy))
        {
            Print(root.transform, root.name, 0, text);
        }
        return text.ToString();
    }

    private static void Print(Transform t, string path, int depth, StringBuilder text)
    {
        // Each level indents by two spaces.
        var line = new string(' ', depth * 2) + t.name;
        var button = t.GetComponent<Button>();
        // The tap hint is shown only for interactable Buttons, which matches the check Tap makes.
        if (button != null && button.interactable)
        {
            line += "  [tap " + path + "]";
        }
        var label = TextOf(t.gameObject);
        if (!string.IsNullOrEmpty(label))
        {
            line += "  \"" + label.Replace("\n", " ") + "\"";
        }
        text.AppendLine(line);
        // Siblings are counted by name, hidden ones included, just as Find counts them. With
        // children Item, hidden Item, Item, the third prints as Item#2, and Find skips two Items
        // to reach it.
        var seen = new Dictionary<string, int>();
        foreach (Transform child in t)
        {
            seen.TryGetValue(child.name, out var n);
            seen[child.name] = n + 1;
            if (child.gameObject.activeSelf)
            {
                Print(child, path + "/" + child.name + (n > 0 ? "#" + n : ""), depth + 1, text);
            }
        }
    }

    private static string TextOf(GameObject go)
    {
        // An InputField is checked first, then Text, then TMP_Text. When none is present the
        // result is null and no label is printed.
        var input = go.GetComponent<InputField>();
        if (input != null)
        {
            return input.text;
        }
        var text = go.GetComponent<Text>();
        if (text != null)
        {
            return text.text;
        }
        var tmp = go.GetComponent<TMPro.TMP_Text>();
        return tmp != null ? tmp.text : null;
    }

    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        Transform current = null;
        foreach (var root in Engine.Roots)
        {
            // The first active root whose name matches wins.
            if (root.activeInHierarchy && root.name == names[0])
            {
                current = root.transform;
                break;
            }
        }
        for (int i = 1; current != null && i < names.Length; i++)
        {
            var name = names[i];
            var index = 0;
            var hash = name.LastIndexOf('#');
            // The hash must come after position 0, so a name that starts with '#' is used whole. A
            // non-numeric suffix throws.
            if (hash > 0)
            {
                index = int.Parse(name.Substring(hash + 1));
                name = name.Substring(0, hash);
            }
            Transform found = null;
            foreach (Transform child in current)
            {
                // index is decremented only on a name match, so "Name#2" stops at the third match.
                if (child.name == name && index-- == 0)
                {
                    found = child;
                    break;
                }
            }
            current = found;
        }
        // The final activeInHierarchy check returns null when any ancestor is inactive.
        return current != null && current.gameObject.activeInHierarchy ? current.gameObject : null;
    }

    public static string Tap(string path)
    {
        var go = Find(path);
        var button = go != null ? go.GetComponent<Button>() : null;
        if (button == null || !button.interactable)
        {
            return "nothing to tap at " + path;
        }
        // The click is invoked directly and does not go through pointer events.
        button.onClick.Invoke();
        Engine.Frame();
        return "tapped " + path;
    }

    /// <summary>A finger on the object at the path: pointer down, a drag by (DX, DY) screen pixels, pointer up, end of drag.</summary>
    private static string Drag(string rest)
    {
        var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The command needs exactly a path, DX and DY.
        var go = parts.Length == 3 ? Find(parts[0]) : null;
        if (go == null)
        {
            return "nothing to drag at " + rest;
        }
        var move = new PointerEventData { delta = new Vector2(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture)) };
        // Each handler is looked up on the object itself and called only if present, in the order
        // down, drag, up, end drag.
        go.GetComponent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData());
        go.GetComponent<IDragHandler>()?.OnDrag(move);
        go.GetComponent<IPointerUpHandler>()?.OnPointerUp(new PointerEventData());
        go.GetComponent<IEndDragHandler>()?.OnEndDrag(new PointerEventData());
        // The position is read before the frame advances.
        var position = go.GetComponent<RectTransform>().anchoredPosition;
        Engine.Frame();
        return "dragged " + parts[0] + " to " + position;
    }

    private static string Type(string rest)
    {
        // Everything after the first space becomes the text, spaces included. A path with no text
        // sets an empty string.
        var parts = rest.Split(' ', 2);
        var go = Find(parts[0]);
        var input = go != null ? go.GetComponent<InputField>() : null;
        if (input == null)
        {
            return "no input field at " + parts[0];
        }
        input.text = parts.Length > 1 ? parts[1] : "";
        Engine.Frame();
        return "typed into " + parts[0];
    }
}
