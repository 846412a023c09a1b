using System.Collections.Generic;

/// <summary>
/// Scores of a part sent to the server: one entry per step, keyed by exercise id text.
/// </summary>
public class UpPoint
{
    public Dictionary<string, StepInfo> steps = new Dictionary<string, StepInfo>();
}
