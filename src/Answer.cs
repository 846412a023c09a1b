using System.Collections.Generic;

/// <summary>
/// One answer group of an exercise; id is unique within the exercise.
/// </summary>
public class Answer
{
    public int id;
    public List<Node> resource = new List<Node>();
}
