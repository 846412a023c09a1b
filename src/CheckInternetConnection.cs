using UnityEngine;

public static class CheckInternetConnection
{
    /// <summary>
    /// Cheap enough to poll every few seconds: it asks only the device's reachability.
    /// </summary>
    public static bool CheckConnectionNow()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
