using System.Collections.Generic;

/// <summary>
/// Reply of the request for a part's exercises, in step order.
/// </summary>
public class DataListGame
{
    public List<ExerciseItem> data = new List<ExerciseItem>();
}
