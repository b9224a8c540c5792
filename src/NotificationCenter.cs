using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A name-based message bus; observers are called in the order they were added.
/// </summary>
public class NotificationCenter
{
    private static NotificationCenter defaultCenter;

    private readonly Dictionary<string, List<Action<Notification>>> observers = new Dictionary<string, List<Action<Notification>>>();

    public static NotificationCenter DefaultCenter()
    {
        if (defaultCenter == null)
        {
            defaultCenter = new NotificationCenter();
        }

        return defaultCenter;
    }

    /// <summary>
    /// Adding an observer already added for this name does nothing.
    /// </summary>
    public void AddObserver(Action<Notification> observer, string name)
    {
        if (!observers.TryGetValue(name, out List<Action<Notification>> list))
        {
            list = new List<Action<Notification>>();
            observers.Add(name, list);
        }

        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void RemoveObserver(Action<Notification> observer, string name)
    {
        if (observers.TryGetValue(name, out List<Action<Notification>> list))
        {
            list.Remove(observer);
        }
    }

    /// <summary>
    /// Calls a copy of the list, so an observer may remove itself or others while it runs.
    /// </summary>
    public void PostNotification(Component sender, string name)
    {
        if (!observers.TryGetValue(name, out List<Action<Notification>> list))
        {
            return;
        }

        Notification notification = new Notification(sender, name);
        foreach (Action<Notification> observer in list.ToArray())
        {
            observer(notification);
        }
    }
}
