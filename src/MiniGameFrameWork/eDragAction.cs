namespace MiniGameFrameWork
{
    /// <summary>
    /// The drag events a piece reports to the game.
    /// </summary>
    public enum eDragAction
    {
        DRAG_BEGIN,
        DRAG_END
    }
}
