namespace MiniGameFrameWork
{
    /// <summary>
    /// The phases of a mini-game. Stored as a number in the bundles (GameAction.mStateChangeTo);
    /// their original numbering is not known, so the natural order is used.
    /// </summary>
    public enum GameState
    {
        State_Intro,
        State_GamePlay,
        State_Result
    }
}
