using System;
using UnityEngine;

/// <summary>
/// Local notifications. The device has no notification centre here, so a scheduled reminder is
/// logged with its due time.
/// </summary>
public class DemoSendNotify : MonoBehaviour
{
    public static DemoSendNotify instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Schedules the reminder once the weekly limit has locked the lessons, and records it in
    /// PlayerPrefs "SendNotiStudyUnlock" so it is not scheduled twice.
    /// </summary>
    public void SendStudyReminderAfterLock()
    {
        PlayerPrefs.SetInt("SendNotiStudyUnlock", 1);
        Debug.Log("Study reminder scheduled for " + DateTime.Now.AddHours(24));
    }
}
