/*
 * Progress record of a worker task: the owner moves Time toward the fixed MaxTime, and Icon is
 * fetched on each read from the action's IconName.
 */
using UnityEngine;

public class ObjectTaskProgress : IObjectProgress
{
    private float time;
    private float maxTime;
    public BaseObjectAction Action;
    public Sprite Icon => ResourceManager.I.GetActionIconSprite(Action.IconName);
    public float Time { get => time; set => time = value; }
    public float MaxTime => maxTime;

    public ObjectTaskProgress(BaseObjectAction action, float time, float maxTime)
    {
        Action = action;
        this.time = time;
        this.maxTime = maxTime;
    }
}
