namespace MiniGameFrameWork
{
    /// <summary>
    /// The phases of a mini-game. Stored as a number in the bundles (GameAction.mStateChangeTo), so
    /// the order of the values must not change.
    /// </summary>
    public enum GameState
    {
        State_Intro,
        State_GamePlay,
        State_Result
    }
}
