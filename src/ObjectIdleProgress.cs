/*
 * Progress record of an idle production cycle: the owner moves Time toward the fixed MaxTime, and
 * Icon is looked up on each read, e.g. work_Coin.
 */
using UnityEngine;

public class ObjectIdleProgress : IObjectProgress
{
    private float time;
    private float maxTime;
    public Resource.Types ResourceType;
    public Sprite Icon => ResourceManager.I.GetActionIconSprite($"work_{ResourceType}");
    public float Time { get => time; set => time = value; }
    public float MaxTime => maxTime;

    public ObjectIdleProgress(Resource.Types resourceType, float time, float maxTime)
    {
        ResourceType = resourceType;
        this.time = time;
        this.maxTime = maxTime;
    }
}
