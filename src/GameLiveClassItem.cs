/// <summary>
/// One game of a live class: when it appears and when its ranking shows (video seconds), and its
/// exercise.
/// </summary>
public class GameLiveClassItem
{
    public int appearanceTime;
    public int rankingTime;
    public int id;
    public Data exercise;
}
