using System.Collections.Generic;

/// <summary>
/// Score of one step: the final point and each turn's result, keyed by turn number text.
/// </summary>
public class StepInfo
{
    public int point;
    public Dictionary<string, InfoPerRound> result = new Dictionary<string, InfoPerRound>();
}
