/// <summary>
/// Reply of the flower poll.
/// </summary>
public class DataReactInfo
{
    public ReactInfoData data;
}
