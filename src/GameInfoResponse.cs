/// <summary>
/// Reply of the game info request: the exercise id of the game and its url.
/// </summary>
public class GameInfoResponse
{
    public int exerciseId;
    public string url;
}
