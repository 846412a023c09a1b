/// <summary>
/// Reply of the one-game JSON request: { "data": { ...exercise... } }.
/// </summary>
public class DataGame
{
    public Data data;
}
