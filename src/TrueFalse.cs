using System.Collections.Generic;

/// <summary>
/// Heard words that score 100 (right) and 80 (approximate), lower case.
/// </summary>
public class TrueFalse
{
    public List<string> right = new List<string>();
    public List<string> approximate = new List<string>();
}
