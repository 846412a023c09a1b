/// <summary>
/// One item of a selection group: an image server path.
/// </summary>
public class MappingInfo
{
    public string image;
}
