using System.Collections.Generic;

/// <summary>
/// The server's key-value settings.
/// </summary>
public class DataConfigData
{
    public List<NodeConfig> configs = new List<NodeConfig>();
}
