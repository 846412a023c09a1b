using System.Collections.Generic;

/// <summary>
/// Progress in one level: finished lesson ids as text, and each played part's score (0-100) by part
/// id as text.
/// </summary>
public class LevelInfo
{
    public List<string> lessonFinished = new List<string>();
    public Dictionary<string, float> partPoints = new Dictionary<string, float>();
}
