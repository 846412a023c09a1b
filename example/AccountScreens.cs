using UnityEngine;

/// <summary>Builds the parent's account, devices and register screens inside the Home scene.</summary>
public static class AccountScreens
{
    /// <summary>Prefabs the app loads by name (Resources) for these screens.</summary>
    public static void Register()
    {
    }

    public static void Build(HomeManager home, Transform canvas)
    {
    }
}
