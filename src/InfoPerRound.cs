/// <summary>
/// Result of one turn of a step: what was asked or said, and its point.
/// </summary>
public class InfoPerRound
{
    public string content;
    public int point;
}
