/*
 * Defines the game platform kinds as an enum whose members carry explicit integer values, so each
 * kind maps to a fixed number.
 */
using DG.DOTweenPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

#region -------------------ENUM----------------------

public enum eGamePlatform
{
    /// <summary>
    /// Values start at 1, so this enum's default value of 0 matches no named member.
    /// </summary>
    G_PLATFORM_1             = 1,
    G_PLATFORM_2             = 2,
    G_PLATFORM_DRAG          = 3,
    G_PLATFORM_4             = 4,
    G_PLATFORM_5             = 5,
    G_PLATFORM_DRAW_CHAR     = 6,
    G_PLATFORM_VIDEO_GAME    = 7,
    G_PLATFORM_ISPEAK        = 8,
    G_PLATFORM_GAME7         = 9,
    G_PLATFORM_DRAG_2        = 10,
    G_PLATFORM_ISPEAK_2      = 11,
    G_PLATFORM_READING       = 12,
    G_PLATFORM_2_NEW         = 13,
    G_PLATFORM_FLAT_CARD     = 14,
    G_PLATFORM_PRESENT       = 15,
    G_PLATFORM_KARAOKE       = 16,

    /// <summary>
    /// Numbering jumps from 16 to 100, keeping these three members in a separate range.
    /// </summary>
    G_PLATFORM_EXTRA_RACING        = 100,
    G_PLATFORM_STORY_LVL3          = 101,
    G_PLATFORM_EXTRA_TRACING       = 102
}
#endregion
