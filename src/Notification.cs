/*
 * The message PostNotification builds once per post and hands to every observer of its name.
 */
using UnityEngine;

public class Notification
{
    public Component sender;
    public string name;

    public Notification(Component sender, string name)
    {
        this.sender = sender;
        this.name = name;
    }
}
