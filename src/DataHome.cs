using System.Collections.Generic;

/// <summary>
/// Reply of the levels request.
/// </summary>
public class DataHome
{
    public List<HomeLevel> data = new List<HomeLevel>();
}
