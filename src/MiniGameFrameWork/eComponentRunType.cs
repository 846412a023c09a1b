namespace MiniGameFrameWork
{
    /// <summary>
    /// What starts a sequence or an action. Stored as a number in the bundles; their original
    /// numbering is not known, so the natural order is used.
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
