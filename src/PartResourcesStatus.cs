using System.Collections.Generic;

/// <summary>
/// One part of the lesson: its exercise ids in step order and whether all their files are loaded.
/// </summary>
public class PartResourcesStatus
{
    public int partIdentity;
    public bool statusDoneResources;
    public bool isLiveClass;
    public List<int> listStepsId = new List<int>();
}
