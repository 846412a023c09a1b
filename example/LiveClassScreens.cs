using UnityEngine;

/// <summary>Builds the live-class list, its detail panel and popups inside the Home scene.</summary>
public static class LiveClassScreens
{
    /// <summary>Prefabs the app loads by name (Resources) for these screens.</summary>
    public static void Register()
    {
    }

    public static void Build(HomeManager home, Transform canvas)
    {
    }
}
