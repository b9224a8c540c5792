using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The pins that point at the objects of the level's tasks: at the level start a pin shows over
/// each object that a pending task is about, and it goes off when workers head to the object.
/// </summary>
public class LevelTaskPingController : LocalSingletonBehaviour<LevelTaskPingController>
{
    [SerializeField] private GameObject pinPrefab;
    [SerializeField] private Vector2 pinOffset;

    private readonly Dictionary<BaseInObject, GameObject> pins = new Dictionary<BaseInObject, GameObject>();

    /// <summary>
    /// Puts a pin over each map object that a pending task of the level is about.
    /// </summary>
    public void ShowPins()
    {
        GameManager gameManager = LocalSingletonBehaviour<GameManager>.I;
        List<LevelTask> tasks = LocalSingletonBehaviour<LevelTaskController>.I.Tasks.Where(x => !x.Done).ToList();
        List<LevelTask> buildingTasks = LocalSingletonBehaviour<LevelTaskBuildingController>.I.Tasks.Where(x => !x.Done).ToList();

        foreach (BaseInObject obj in gameManager.SimpleObjects)
        {
            if (obj is ISelectableObject selectable && tasks.Exists(task => HasActionOfTask(selectable.ObjectActions, task)))
            {
                ShowPin(obj);
            }
        }

        foreach (BuildingObjectController controller in gameManager.BuildingObjectControllersObjects)
        {
            BuildingObject building = controller.BaseBuildingObject;
            if (building != null)
            {
                if (tasks.Exists(task => HasActionOfTask(building.ObjectActions, task) || ProducesForTask(building, task))
                    || buildingTasks.Exists(task => task.Key == building.ObjectName && building.Upgrade < task.Target))
                {
                    ShowPin(building);
                }
            }
            else if (controller.BuildingPlace != null
                && buildingTasks.Exists(task => controller.BuildingPlace.ObjectActions.Exists(x => x is BuildObjectAction && x.ObjectName == task.Key)))
            {
                ShowPin(controller.BuildingPlace);
            }
        }
    }

    /// <summary>
    /// Removes the object's task pin.
    /// </summary>
    public void DisablePin(BaseInObject obj)
    {
        if (pins.TryGetValue(obj, out GameObject pin))
        {
            pins.Remove(obj);
            if (pin != null)
            {
                pin.SetActive(false);
            }
        }
    }

    private void ShowPin(BaseInObject obj)
    {
        if (pins.ContainsKey(obj))
        {
            return;
        }
        if (pinPrefab == null)
        {
            throw new InvalidOperationException("LevelTaskPingController has no pinPrefab (the task pin template) to show a task pin");
        }
        GameObject pin = Instantiate(pinPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
        pin.name = $"TaskPin {obj.name}";
        pin.transform.position = obj.transform.position + (Vector3)pinOffset;
        pin.SetActive(true);
        pins.Add(obj, pin);
    }

    /// <summary>
    /// A task named by an action key, such as "act_break_obst_stone01".
    /// </summary>
    private static bool HasActionOfTask(List<BaseObjectAction> actions, LevelTask task)
    {
        return actions != null && actions.Exists(x => x.Key == task.Key);
    }

    /// <summary>
    /// A task "act_produce_bread" is about the built buildings whose work gives bread.
    /// </summary>
    private static bool ProducesForTask(BuildingObject building, LevelTask task)
    {
        if (building.Upgrade <= 0)
        {
            return false;
        }
        foreach (WorkBuildingAction workAction in building.ObjectActions.OfType<WorkBuildingAction>())
        {
            List<Resource> giveResources = workAction.GiveResources;
            if (giveResources != null && giveResources.Exists(x => $"act_produce_{x.Type.ToString().ToLower()}" == task.Key))
            {
                return true;
            }
        }
        return false;
    }
}
