using System;
using UnityEngine;

/// <summary>
/// Local notifications. The device has no notification centre here, so a scheduled reminder is
/// kept as its due time.
/// </summary>
public class DemoSendNotify : MonoBehaviour
{
    public static DemoSendNotify instance;

    /// <summary>
    /// Hours from the lock to the "come back and study" reminder.
    /// </summary>
    public float reminderDelayHours = 24f;
    /// <summary>
    /// When the scheduled reminder is due; null when none is scheduled.
    /// </summary>
    public DateTime? studyReminderTime;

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
        studyReminderTime = DateTime.Now.AddHours(reminderDelayHours);
        PlayerPrefs.SetInt("SendNotiStudyUnlock", 1);
        Debug.Log("Study reminder scheduled for " + studyReminderTime.Value);
    }
}
