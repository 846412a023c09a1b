using UnityEngine;

/// <summary>Builds the game panel (GameManager: open a game by its id) inside the Home scene.</summary>
public static class GamePanelScreens
{
    public static void Build(HomeManager home, Transform canvas)
    {
    }
}
