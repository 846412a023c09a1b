using System.Collections.Generic;

/// <summary>
/// Reply of the live-class list request.
/// </summary>
public class DataListInfoLiveClass
{
    public List<InfoLiveClass> data = new List<InfoLiveClass>();
}
