namespace MiniGameFrameWork
{
    /// <summary>
    /// The kind of a GameAction. Stored as a number in the bundles, so the order of the values must
    /// not change.
    /// </summary>
    public enum AnimComponentType
    {
        Anim_Transform_Type,
        Anim_Type_Visible,
        Anim_VFX_Type,
        Anim_Animator_Type,
        GameLogic_Type,
        Anim_SpriteChange_Type,
        Anim_SoundPlay_Type,
        Anim_TextChange_Type,
        Anim_DelayTime_type,
        Game_SpawnObj_Type,
        Process_Type,
        Look_At_Type,
        Move_To_Type,
        Draw_Line_Type,
        Anim_User_Drag
    }
}
