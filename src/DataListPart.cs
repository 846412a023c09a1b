using System.Collections.Generic;

/// <summary>
/// Reply of the request for a lesson's parts, in part order.
/// </summary>
public class DataListPart
{
    public List<PartItem> data = new List<PartItem>();
}
