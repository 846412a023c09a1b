/// <summary>
/// One level: id (the key of the per-level data), name, number (1, 2, 3...) and its word and
/// sentence counts.
/// </summary>
public class HomeLevel
{
    public int id;
    public string name;
    public int number;
    public int vocabulary;
    public int sentence;
}
