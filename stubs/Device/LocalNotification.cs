// Stand-in for the Android local-notification plug-in: it records what is scheduled (id, delay in seconds,
// title, message) and cancelled, and prints both. Scheduling an id again replaces its earlier notification;
// one whose time has come is delivered and so no longer pending. Scheduled gives what is pending now.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LocalNotification
{
    public class Pending
    {
        public int id;
        public long delay;
        public string title;
        public string message;
        public DateTime due;
    }

    static readonly Dictionary<int, Pending> pending = new Dictionary<int, Pending>();

    public static IReadOnlyDictionary<int, Pending> Scheduled
    {
        get { return pending.Values.Where(p => p.due > DateTime.UtcNow).ToDictionary(p => p.id); }
    }

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon)
    {
        pending[id] = new Pending { id = id, delay = delay, title = title, message = message, due = DateTime.UtcNow.AddSeconds(delay) };
        Debug.Log("Notification " + id + " scheduled in " + delay + " s: " + title + " / " + message);
    }

    public static void CancelNotification(int id)
    {
        pending.Remove(id);
        Debug.Log("Notification " + id + " cancelled");
    }
}
