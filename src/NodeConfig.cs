/// <summary>
/// One server setting; values are text, numbers included ("3").
/// </summary>
public class NodeConfig
{
    public string key;
    public string value;
}
