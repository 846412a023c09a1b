using System.Collections.Generic;

/// <summary>
/// One selection group of an exercise; id is unique within the exercise.
/// </summary>
public class AdditionalItems
{
    public int id;
    public List<MappingInfo> resource = new List<MappingInfo>();
}
