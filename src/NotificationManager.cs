/*
 * Fetches a JSON list of delayed notifications for this app's ID, keeps a local copy of it and
 * schedules the notifications through LocalNotification while the app is paused. Awake clears
 * anything already scheduled and starts a fetch. When the device reports no connection, the cached
 * file is parsed; otherwise the feed is downloaded and, after parsing, written to the cache.
 * OnApplicationPause schedules every fetched entry on pause and, on resume, clears them and
 * refetches if no list was loaded. The other public methods send fixed test notifications under ID
 * 1, which Stop cancels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

[System.Serializable]
public class NotificationsArray
{
    /// <summary>
    /// JsonUtility maps fields by name, so the feed's top-level key must be NotificationList and
    /// each entry must use ID, title, message and showAfterMinutes.
    /// </summary>
    public List<ccNotification> NotificationList;
}

[System.Serializable]
public class ccNotification{

    public int ID;
    public string title;
    public string message;
    public int showAfterMinutes;
}
public class NotificationManager : MonoBehaviour
{
    public static NotificationManager Instance;

    public int appID;

    /// <summary>
    /// The notification feed server; the list is read from its notifications/index.php.
    /// </summary>
    [SerializeField]
    string feedAddress = "http://www.app-notices.example";

    List<ccNotification> objNotificationList;
    NotificationsArray objNotifications;
    string strJsonPath;

    /// <summary>
    /// Set by processURL and read by ProcessJSON, so only data parsed while online is written back
    /// to the cache, and reading the cache never rewrites it.
    /// </summary>
    bool isInternetOn;

    void Awake()
    {
        Instance = this;
        strJsonPath = "Assets/Resources/notification.json";
        LocalNotification.ClearNotifications();
        FetchAllNotifications();
    }
    public void OneTime()
	{
		// Test notification with ID 1 and 5000 ms in the delay slot that SendNotifications fills
		// from showAfterMinutes, using the red accent colour shared by every call here.
		LocalNotification.SendNotification(1, 5000, "Title", "Long message text", new Color32(0xff, 0x44, 0x44, 255), true, true, true, string.Empty, null, "default");
	}
    public void OneTime(string title,string notification)
    {
        LocalNotification.SendNotification(1, 5000, title, notification, new Color32(0xff, 0x44, 0x44, 255), true, true, true, string.Empty, null, "default");
    }

    public void SendNotifications(List<ccNotification> objList)
    {
        // Entries are sent in list order; an empty list schedules nothing.
        foreach (ccNotification objNotification in objList)
        {
            int timeInMinutes = objNotification.showAfterMinutes;
            // Minutes to milliseconds, e.g. 30 minutes gives 30 * 60 * 1000 = 1,800,000 ms, in a
            // long so that delays past about 35,791 minutes don't overflow.
            long showAfterTime = timeInMinutes * 60L * 1000;

            LocalNotification.SendNotification(objNotification.ID, showAfterTime, objNotification.title, objNotification.message, new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon", null, "default");
        }

        print("all notification done.");
    }
     
	public void OneTimeBigIcon()
	{
		LocalNotification.SendNotification(1, 5000, "Title", "Long message text with big icon", new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon", null, "default");
	}

	public void OneTimeWithActions()
	{
		LocalNotification.Action backgroundAction = new LocalNotification.Action("background", "In Background", this);
		backgroundAction.Foreground = false;
		LocalNotification.Action foregroundAction = new LocalNotification.Action("foreground", "In Foreground", this);
		LocalNotification.SendNotification(1, 5000, "Title", "Long message text with actions", new Color32(0xff, 0x44, 0x44, 255), true, true, true, null, "boing", "default", backgroundAction, foregroundAction);
	}

	public void Repeating()
	{
		LocalNotification.SendRepeatingNotification(1, 5000, 60000, "Title", "Long message text", new Color32(0xff, 0x44, 0x44, 255), true, true, true, string.Empty, null, "default");
	}

	public void Stop()
	{
		LocalNotification.CancelNotification(1);
	}

	public void OnAction(string identifier)
	{
		Debug.Log("Got action " + identifier);
    }

   
    private IEnumerator LoadingJSON(string address)
    {
        // JSON Loading

        print("Loading Live JSON");
        string url = address;
    
        WWW www = new WWW(url);
        yield return www;

        // A null error means the download succeeded; on failure the previously loaded list stays
        // in place.
        if (www.error == null)
        {
            ProcessJSON(www.text);
        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
        www.Dispose();
    }

    void ProcessJSON(string text)
    {
        // Parsing only replaces the stored list; nothing is scheduled until the app is paused.
        objNotifications = JsonUtility.FromJson<NotificationsArray>(text);
        objNotificationList = objNotifications.NotificationList;

        print("fetched notifications.");

        if(isInternetOn==true)
            WriteLocalJSON(text);
    }

    public void FetchAllNotifications()
    {
        print("fetch notifications.");
        StartCoroutine(processURL());
    }

    IEnumerator processURL()
    {
        string url = feedAddress + "/notifications/index.php?appID=" + appID;

        // Only the reported reachability is checked; the download runs in its own coroutine, and
        // this one ends after one frame without waiting for it.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            isInternetOn = false;

            // A cache that has never been written leaves the list null until a later fetch.
            if (File.Exists(strJsonPath))
                ProcessJSON(ReadLocalJSON());
        }
        else
        {
            isInternetOn = true;

            StartCoroutine(LoadingJSON(url));
        }
        

        yield return null;
    }

    private void WriteLocalJSON(string strNotificationData)
    {
        // Passing false overwrites the file instead of appending, so the cache holds only the
        // latest feed text.
        StreamWriter writer = new StreamWriter(strJsonPath, false);
        writer.WriteLine(strNotificationData);
        writer.Close();
        print("Write Local JSON");
    }

    private string ReadLocalJSON()
    {
        string strFileData = string.Empty;

        StreamReader reader = new StreamReader(strJsonPath);
        strFileData = reader.ReadToEnd();
        print("Read Local JSON");
        reader.Close();

        return strFileData;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // A null list means no fetch has succeeded yet, so nothing is scheduled.
            if (objNotificationList != null)
            {
                SendNotifications(objNotificationList);
            }
        }
        else
        {
            // Scheduled notifications are dropped on resume and sent again from the same list at
            // the next pause.
            LocalNotification.ClearNotifications();

            if (objNotificationList == null)
            {
                FetchAllNotifications();
            }
        }
    }
}
