using System.Collections.Generic;

/// <summary>
/// One unit card of the roadmap and its lessons in order.
/// </summary>
public class Unit
{
    public UnitInfo info = new UnitInfo();
    public List<UnitLesson> lessons = new List<UnitLesson>();
}
