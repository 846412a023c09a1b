namespace MiniGameFrameWork
{
    /// <summary>
    /// What starts a sequence or an action. Stored as a number in the bundles, so the order of the
    /// values must not change.
    /// </summary>
    public enum eComponentRunType
    {
        AUTO_RUN,
        RUN_FOLLOW_PREVIOUS,
        USER_CLICK,
        USER_DRAG_ACTION,
        GAME_TURN,
        GAME_STATE_INTRO,
        GAME_STATE_GAMEPLAY,
        GAME_STATE_RESULT
    }
}
