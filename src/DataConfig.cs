/// <summary>
/// Reply of the config request; data may be null.
/// </summary>
public class DataConfig
{
    public DataConfigData data;
}
