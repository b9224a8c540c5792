using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Without art assets every sprite is a blank placeholder named after its key; a key always
/// gives the same sprite.
/// </summary>
public class ResourceManager : GlobalSingletonBehaviour<ResourceManager>
{
    private readonly Dictionary<string, Sprite> actionIcons = new Dictionary<string, Sprite>();
    private readonly Dictionary<string, Sprite> resourceSprites = new Dictionary<string, Sprite>();
    private readonly Dictionary<string, Sprite> awardIcons = new Dictionary<string, Sprite>();

    public Sprite GetActionIconSprite(string iconName)
    {
        return GetSprite(actionIcons, iconName);
    }

    public Sprite GetResourceSprite(string resourceName)
    {
        return GetSprite(resourceSprites, resourceName);
    }

    public Sprite GetAwardIcon(string iconName)
    {
        return GetSprite(awardIcons, iconName);
    }

    private static Sprite GetSprite(Dictionary<string, Sprite> sprites, string name)
    {
        if (!sprites.TryGetValue(name, out Sprite sprite))
        {
            sprite = new Sprite(name);
            sprites.Add(name, sprite);
        }

        return sprite;
    }
}
