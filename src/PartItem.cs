/// <summary>
/// One part of a lesson: id, code (such as "L1U01B01P01"), name, number shown and type.
/// </summary>
public class PartItem
{
    public int id;
    public string code;
    public string name;
    public int number;
    public int type;
}
