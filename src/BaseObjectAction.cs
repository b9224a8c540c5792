/*
 * Defines the base action a worker can perform on a selectable object, which is the default for
 * any action that does not override it. While NeedWorkers is true, the worker count, duration and
 * resource lists are read from ConfigManager using the action's Key. When NeedWorkers is false,
 * these values fall back to zero or empty. Subclasses mostly override Key, IconName, NeedWorkers
 * and ActionStage. TitleKey and TaskKey are built from Key as text lookups.
 */
using System.Collections.Generic;

public class BaseObjectAction
{
    public Dictionary<string, object> Metadata = new Dictionary<string, object>();
    public ISelectableObject SelectableObject;

    public virtual bool NeedWorkers => true;

    public virtual bool WorkersVisible => true;

    public virtual int CountNeedWorkers
    {
        get
        {
            if (NeedWorkers)
            {
                // The worker count is the Worker entry's amount inside the configured
                // NeedResources for this Key, as counted by GameResourceManager.
                PlayerAction playerAction = ConfigManager.Instance.GetPlayerAction(Key);
                return LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Worker, playerAction.NeedResources);
            }
            return 0;
        }
    }

    public virtual bool HandleActionNoWorkers => false;

    public virtual string IconName => string.Empty;

    public virtual string Key => string.Empty;

    /// <summary>
    /// Replaces every "act_" in Key, so "act_break_building" becomes "title_break_building"; a Key
    /// without "act_" is returned unchanged.
    /// </summary>
    public string TitleKey => Key.Replace("act_", "title_");

    public string TaskKey => Key.Replace("act_", "task_");

    public virtual string ObjectName => string.Empty;

    public virtual bool Available => true;

    public virtual float Duration
    {
        get
        {
            if (NeedWorkers)
            {
                return ConfigManager.Instance.GetDurationAction(Key);
            }
            return 0f;
        }
    }

    public virtual List<Resource> GiveResources
    {
        get
        {
            if (NeedWorkers)
            {
                return ConfigManager.Instance.GetPlayerAction(Key).GiveResources;
            }
            // A new empty list is built on each read, so adding to it changes nothing stored on
            // the action.
            return new List<Resource>();
        }
    }

    public virtual List<Resource> NeedResources
    {
        get
        {
            if (NeedWorkers)
            {
                return ConfigManager.Instance.GetPlayerAction(Key).NeedResources;
            }
            return new List<Resource>();
        }
    }

    /// <summary>
    /// Defaults to the Mine stage; break actions override it with Build.
    /// </summary>
    public virtual BaseWorker.ActionStages ActionStage => BaseWorker.ActionStages.Mine;

    public virtual bool Visible()
    {
        return true;
    }
}
