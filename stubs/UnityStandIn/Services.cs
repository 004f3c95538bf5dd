// Stand-ins for outside services and plug-ins the scripts call: UnityEngine.Analytics (prints each event),
// UnityEngine.Advertisements (an ad service with no ad to show; prints each request), the LocalNotification
// device plug-in (keeps scheduled notifications by id), and UnityStandardAssets' FirstPersonController (state only).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// Returns Ok for every event in this stub, whereas Unity's CustomEvent can report failures
        /// such as a disabled service or too many parameters.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            var data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[Analytics] " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show(string placementId) => Debug.Log("[Ads] request " + placementId + ": no ad to show");
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        bool canLook;
        public void CanLook(bool state) => canLook = state;
        public void DoHeadBob() { }
        public void PlayFootstepAudio() { }
    }
}

public static class LocalNotification
{
    public class Action
    {
        public readonly string Identifier, Title;
        public bool Foreground = true;
        internal readonly MonoBehaviour handler;
        public Action(string identifier, string title, MonoBehaviour handler) { Identifier = identifier; Title = title; this.handler = handler; }
    }

    class Scheduled
    {
        public int id;
        public long delayMs, repeatMs;
        public string title, message, bigIcon;
        public Action[] actions;
        public override string ToString() =>
            $"#{id} in {delayMs} ms{(repeatMs > 0 ? $" every {repeatMs} ms" : "")}: {title} - {message}{(string.IsNullOrEmpty(bigIcon) ? "" : " [big icon " + bigIcon + "]")}"
            + (actions.Length > 0 ? " actions: " + string.Join(", ", actions.Select(a => a.Identifier)) : "");
    }

    /// <summary>What the device holds, by id.</summary>
    static readonly SortedDictionary<int, Scheduled> scheduled = new SortedDictionary<int, Scheduled>();

    static void Keep(Scheduled n) { scheduled[n.id] = n; Debug.Log("[Notification] scheduled " + n); }

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 smallIconColor, bool sound = true,
        bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions) =>
        Keep(new Scheduled { id = id, delayMs = delayMs, title = title, message = message, bigIcon = bigIcon, actions = actions });

    public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, Color32 smallIconColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions) =>
        Keep(new Scheduled { id = id, delayMs = delayMs, repeatMs = timeoutMs, title = title, message = message, bigIcon = bigIcon, actions = actions });

    public static void CancelNotification(int id) { scheduled.Remove(id); Debug.Log("[Notification] cancelled #" + id); }
    public static void ClearNotifications() { scheduled.Clear(); Debug.Log("[Notification] cleared"); }

    /// <summary>The player taps an action of a shown notification: its handler's OnAction gets the identifier.</summary>
    public static void Tap(int id, string identifier)
    {
        var action = scheduled.TryGetValue(id, out var n) ? n.actions.FirstOrDefault(a => a.Identifier == identifier) : null;
        if (action == null) { Debug.Log("[Notification] no action " + identifier + " on #" + id); return; }
        Engine.Call(action.handler, "OnAction", identifier);
    }
}
