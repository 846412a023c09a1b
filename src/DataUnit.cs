using System.Collections.Generic;

/// <summary>
/// Reply of the units request: the units of one level with their lessons, in roadmap order.
/// </summary>
public class DataUnit
{
    public List<Unit> data = new List<Unit>();
}
