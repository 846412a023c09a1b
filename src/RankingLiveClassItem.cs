/// <summary>
/// One ranked player: avatar server path and name.
/// </summary>
public class RankingLiveClassItem
{
    public string image;
    public string name;
}
