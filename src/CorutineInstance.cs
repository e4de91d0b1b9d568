using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Runs delayed callbacks for objects that cannot run coroutines themselves (inactive screens),
/// and stands for the device's local notifications, which it only prints.
/// </summary>
public class CorutineInstance : MonoBehaviour
{
    public static CorutineInstance Inst;

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Calls callback once, after that many seconds of game time.
    /// </summary>
    public void TimeWaitEvent(EventDelegate.Callback callback, float seconds)
    {
        StartCoroutine(WaitEvent(callback, seconds));
    }

    IEnumerator WaitEvent(EventDelegate.Callback callback, float seconds)
    {
        yield return new WaitForSeconds(seconds);

        if (callback != null)
            callback();
    }

    #region Notification

    /// <summary>
    /// Schedules a local notification at time (repeating daily if repeat); here it is printed.
    /// </summary>
    public static void NotificationMessage(string title, string message, DateTime time, bool repeat)
    {
        Debug.Log("Notification: " + title + " : " + message + " (" + time.ToString("yyyy-MM-dd HH:mm:ss") + (repeat ? ", repeat" : "") + ")");
    }

    /// <summary>
    /// Cancels every scheduled local notification; here it is printed.
    /// </summary>
    public static void CleanAllNotification()
    {
        Debug.Log("Notification: clean all");
    }

    #endregion
}
