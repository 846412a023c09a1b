using System.Collections.Generic;

/// <summary>
/// The current lesson's parts in part order; the part after the current one is fetched ahead.
/// </summary>
public static class LessonAndPartIdentity
{
    public static List<PartResourcesStatus> partIdentity = new List<PartResourcesStatus>();
}
