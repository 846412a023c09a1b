/// <summary>
/// Id and texts of a unit card.
/// </summary>
public class UnitInfo
{
    public int id;
    public string name;
    public string description;
}
