using System.Collections.Generic;

/// <summary>
/// One live class: its video and the games shown during it.
/// </summary>
public class GameLiveClassData
{
    public GameLiveClassInfo info;
    public List<GameLiveClassItem> games = new List<GameLiveClassItem>();
}
