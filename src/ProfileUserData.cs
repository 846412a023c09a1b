using System.Collections.Generic;

/// <summary>
/// Progress of the learner: per level (key = level id as text) and in live classes.
/// </summary>
public class ProfileUserData
{
    public Dictionary<string, LevelInfo> levelInfos = new Dictionary<string, LevelInfo>();
    public ProfileLiveClassInfo liveClassInfo;
}
