using System.Collections.Generic;

/// <summary>
/// Average points (0-100) of each live class the learner played, by class id as text.
/// </summary>
public class ProfileLiveClassInfo
{
    public Dictionary<string, float> avgPoints = new Dictionary<string, float>();
}
