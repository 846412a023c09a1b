using UnityEngine;

/// <summary>Builds the Game scene (the part player, its step prefabs, quit panel) as Unity would load it.</summary>
public static class GameScene
{
    /// <summary>Prefabs the app loads by name (Resources) for this scene.</summary>
    public static void Register()
    {
    }

    public static void Build()
    {
    }
}
