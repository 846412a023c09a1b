using System.Collections.Generic;

/// <summary>
/// Reply of the ranking request: the top players of one live-class game.
/// </summary>
public class DataRankingLiveClass
{
    public List<RankingLiveClassItem> data = new List<RankingLiveClassItem>();
}
