using UnityEngine;

/// <summary>Builds the live-class player (PanelLiveClass) inside the Game scene.</summary>
public static class LivePlayerScreens
{
    /// <summary>Returns the panel for StatusManagerWhilePlayingGame.PanelLiveClass.</summary>
    public static GameObject Build(StatusManagerWhilePlayingGame player, Transform canvas)
    {
        return null;
    }
}
