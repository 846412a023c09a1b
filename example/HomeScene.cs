using UnityEngine;

/// <summary>Builds the Home scene (managers, canvas, roadmap, part list, popups) as Unity would load it.</summary>
public static class HomeScene
{
    /// <summary>Prefabs the app loads by name (Resources) for this scene.</summary>
    public static void Register()
    {
    }

    public static void Build()
    {
    }
}
