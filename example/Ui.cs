using System;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene objects in code the way the editor would lay them out: a RectTransform on every
/// UI object, buttons wired through persistent listeners (so Instantiate points them at the
/// copies), blank placeholder sprites and silent named clips in place of the missing art.
/// </summary>
public static class Ui
{
    public static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Node(name, parent, active).AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Image Image(string name, Transform parent, bool active = true)
    {
        var image = Add<Image>(name, parent, active);
        image.sprite = Blank(name);
        return image;
    }

    /// <summary>A button calling target.method (with an int, bool or string argument when given).</summary>
    public static Button Button(string name, Transform parent, UnityEngine.Object target = null, string method = null, object argument = null)
    {
        var go = Image(name, parent).gameObject;
        var button = go.AddComponent<Button>();
        if (target != null)
        {
            Wire(button, target, method, argument);
        }
        return button;
    }

    public static void Wire(Button button, UnityEngine.Object target, string method, object argument = null)
    {
        switch (argument)
        {
            case null:
                button.onClick.AddPersistentListener(target, method);
                break;
            case int i:
                button.onClick.AddPersistentListener(target, method, i);
                break;
            case bool b:
                button.onClick.AddPersistentListener(target, method, b);
                break;
            case string s:
                button.onClick.AddPersistentListener(target, method, s);
                break;
            default:
                throw new ArgumentException("unsupported argument " + argument);
        }
    }

    /// <summary>A prefab root with a RectTransform, kept out of the scene until instantiated.</summary>
    public static GameObject Prefab(string name)
    {
        var go = Engine.NewPrefab(name);
        go.AddComponent<RectTransform>();
        return go;
    }

    public static Sprite Blank(string name)
    {
        var sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    public static AudioClip Clip(string name, float seconds = 1f)
    {
        return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
    }
}
