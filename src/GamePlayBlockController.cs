/*
 * Tracks which game objects and UI items are blocked from interaction and answers queries about
 * them. An object counts as blocked if a global flag is set, if its exact runtime type was
 * blocked, or if the object itself was blocked; buildings and building places are stored by their
 * controller. UI items register through AddItemUI and RemoveItemUI. BlockUI and UnblockUI set
 * Blocked on the matching registered items at once and also record the rule, so items registered
 * later pick it up. Filters are strings of comma-separated key:value pairs, where "name" matches
 * by substring and "desired_position" ("x;y") orders results by distance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GamePlayBlockController : LocalSingletonBehaviour<GamePlayBlockController>
{
    #region Variables

    /// <summary>
    /// UI items currently registered; only these are searched by FindUI and touched by BlockUI and
    /// UnblockUI.
    /// </summary>
    private HashSet<GamePlayBlockItemUI> availableToBlockUIItems = new HashSet<GamePlayBlockItemUI>();
    /// <summary>
    /// Remembered UI rules keyed by item type and the raw filter string, with true for block and
    /// false for unblock. Keys compare the string exactly, so "name:a,x:b" and "x:b,name:a" are
    /// separate rules.
    /// </summary>
    private Dictionary<Tuple<GamePlayBlockItemUITypes, String>, bool> handlingUIItems = new Dictionary<Tuple<GamePlayBlockItemUITypes, string>, bool>();
    /// <summary>
    /// Matched by exact runtime type in ObjectBlocked, so blocking a base type does not block its
    /// subclasses.
    /// </summary>
    private HashSet<Type> blockedObjectTypes = new HashSet<Type>();
    private HashSet<BaseInObject> blockedObjects = new HashSet<BaseInObject>();
    /// <summary>
    /// Holds the controllers of blocked buildings, so a building and the building place of the same
    /// controller share one entry.
    /// </summary>
    private HashSet<BuildingObjectController> blockedBuildings = new HashSet<BuildingObjectController>();

    private bool allObjectsBlocked = false;
    private bool allUIBlocked = false;

    #endregion

    #region Main logic

    /// <summary>
    /// Registering an item applies the global flag or any remembered block rule to it. An item
    /// matching no active rule keeps whatever Blocked value it already had.
    /// </summary>
    public void AddItemUI(GamePlayBlockItemUI itemUI)
    {
        availableToBlockUIItems.Add(itemUI);
        // The global flag wins outright and the stored rules are not checked.
        if (allUIBlocked)
        {
            itemUI.Blocked = true;
            return;
        }
        // The first rule that matches this item and is set to true blocks it. Rules stored as
        // false never unblock here. Each key's filter string is parsed again on every call.
        foreach (var handlingItem in handlingUIItems.Keys)
        {
            var filter = ParseFilter(handlingItem.Item2);
            if (ItemUIFitsFilter(itemUI, handlingItem.Item1, filter) && handlingUIItems[handlingItem])
            {
                itemUI.Blocked = true;
                return;
            }
        }
    }

    public void RemoveItemUI(GamePlayBlockItemUI itemUI)
    {
        availableToBlockUIItems.Remove(itemUI);
    }

    public bool ObjectBlocked(BaseInObject @object)
    {
        if (allObjectsBlocked)
        {
            return true;
        }
        // Compares the exact type, so an instance of a subclass of a blocked type falls through to
        // the later checks.
        if (blockedObjectTypes.Contains(@object.GetType()))
        {
            return true;
        }
        // Buildings are matched through their controller. For a BuildingObject the result comes
        // from blockedBuildings alone and blockedObjects is never consulted; a BuildingPlace is
        // matched both ways, since a filter blocks it through its controller.
        if (@object is BuildingObject)
        {
            return blockedBuildings.Contains((@object as BuildingObject).BuildingObjectController);
        }
        if (blockedObjects.Contains(@object) || (@object is BuildingPlace && blockedBuildings.Contains((@object as BuildingPlace).BuildingObjectController)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only sets the flag that ObjectBlocked reads; the per-object and per-type sets are left
    /// untouched and apply again after UnblockAllObjects.
    /// </summary>
    public void BlockAllObjects()
    {
        allObjectsBlocked = true;
    }

    /// <summary>
    /// AddItemUI is the only place that reads this flag, so items registered earlier keep their
    /// current Blocked value. UnblockAllUI likewise leaves existing items as they are.
    /// </summary>
    public void BlockAllUI()
    {
        allUIBlocked = true;
    }

    public void BlockObject(BaseInObject @object)
    {
        if (@object is BuildingObject)
        {
            blockedBuildings.Add((@object as BuildingObject).BuildingObjectController);
        }
        else
        {
            blockedObjects.Add(@object);
        }
    }

    /// <summary>
    /// A filter that parses to no pairs blocks the whole type T. For example, "" or "abc" with no
    /// colon do this. A filter such as "name:Farm" instead blocks only the matching objects that
    /// exist at this moment, and objects created later are not covered.
    /// </summary>
    public void BlockObject<T>(string filter = "") where T : BaseInObject
    {
        var filterDict = ParseFilter(filter);
        if (filterDict.Count.Equals(0))
        {
            blockedObjectTypes.Add(typeof(T));
        }
        else
        {
            // Building types are looked up through the controller list and stored as controllers,
            // matching how ObjectBlocked checks them.
            if (typeof(T).IsSubclassOf(typeof(BuildingObject)) || typeof(T).Equals(typeof(BuildingPlace)))
            {
                (FindBuildingWithFilter<T>(filterDict)).ForEach(x =>
                {
                    blockedBuildings.Add(x);
                });
            }
            else
            {
                (FindObjectWithFilter<T>(filterDict)).ForEach(x =>
                {
                    blockedObjects.Add(x);
                });
            }
        }
    }

    /// <summary>
    /// Blocks the matching registered items now and stores the rule as true, so AddItemUI blocks
    /// matching items registered later.
    /// </summary>
    public void BlockUI(GamePlayBlockItemUITypes itemType, string filter = "")
    {
        var filterDict = ParseFilter(filter);
        FindUI(itemType, filterDict).ForEach(x => x.Blocked = true);
        var searchTag = new Tuple<GamePlayBlockItemUITypes, string>(itemType, filter);
        if (handlingUIItems.ContainsKey(searchTag))
        {
            handlingUIItems[searchTag] = true;
        }
        else
        {
            handlingUIItems.Add(searchTag, true);
        }
    }

    public void UnblockAllObjects()
    {
        allObjectsBlocked = false;
    }

    public void UnblockAllUI()
    {
        allUIBlocked = false;
    }

    public void UnblockObject(BaseInObject @object)
    {
        if (@object is BuildingObject)
        {
            blockedBuildings.Remove((@object as BuildingObject).BuildingObjectController);
        }
        else
        {
            blockedObjects.Remove(@object);
        }
    }

    /// <summary>
    /// Mirrors BlockObject&lt;T&gt;. An unfiltered call removes only the type entry, and a filtered
    /// call removes only the matching objects that exist now.
    /// </summary>
    public void UnblockObject<T>(string filter = "") where T : BaseInObject
    {
        var filterDict = ParseFilter(filter);
        if (filterDict.Count.Equals(0))
        {
            blockedObjectTypes.Remove(typeof(T));
        }
        else
        {
            if (typeof(T).IsSubclassOf(typeof(BuildingObject)) || typeof(T).Equals(typeof(BuildingPlace)))
            {
                (FindBuildingWithFilter<T>(filterDict)).ForEach(x =>
                {
                    blockedBuildings.Remove(x);
                });
            }
            else
            {
                (FindObjectWithFilter<T>(filterDict)).ForEach(x =>
                {
                    blockedObjects.Remove(x);
                });
            }
        }
    }

    /// <summary>
    /// Unblocks the matching items now and stores the rule as false, so it stops blocking later
    /// registrations. Another rule set to true can still block them.
    /// </summary>
    public void UnblockUI(GamePlayBlockItemUITypes itemType, string filter = "")
    {
        var uiItems = GetUIItems(itemType, filter);
        foreach (var uiItem in uiItems)
        {
            uiItem.Blocked = false;
        }
        var searchTag = new Tuple<GamePlayBlockItemUITypes, string>(itemType, filter);
        if (handlingUIItems.ContainsKey(searchTag))
        {
            handlingUIItems[searchTag] = false;
        }
        else
        {
            handlingUIItems.Add(searchTag, false);
        }
    }

    public List<GamePlayBlockItemUI> GetAllUI()
    {
        return availableToBlockUIItems.ToList();
    }

    public List<GamePlayBlockItemUI> GetUIItems(GamePlayBlockItemUITypes itemType, string filter = "")
    {
        var filterDict = ParseFilter(filter);
        return FindUI(itemType, filterDict);
    }

    /// <summary>
    /// For building types, each matching controller gives its building object if it has one,
    /// otherwise its building place.
    /// </summary>
    public List<BaseInObject> GetObjects<T>(string filter = "") where T : BaseInObject
    {
        var filterDict = ParseFilter(filter);
        if (typeof(T).IsSubclassOf(typeof(BuildingObject)) || typeof(T).Equals(typeof(BuildingPlace)))
        {
            var buldingControllers = FindBuildingWithFilter<T>(filterDict);
            var objects = new List<BaseInObject>();
            foreach (var bc in buldingControllers)
            {
                if (bc.BaseBuildingObject != null)
                {
                    objects.Add(bc.BaseBuildingObject);
                }
                else if (bc.BuildingPlace != null)
                {
                    objects.Add(bc.BuildingPlace);
                }
            }
            return objects;
        }
        else
        {
            return FindObjectWithFilter<T>(filterDict);
        }
    }

    public List<BaseInObject> GetAllObjects()
    {
        var objects = new List<BaseInObject>();
        foreach (var obj in GameManager.I.SimpleObjects)
        {
            objects.Add(obj);
        }
        foreach (var obj in GameManager.I.BuildingObjectControllersObjects)
        {
            if (obj.BaseBuildingObject != null)
            {
                objects.Add(obj.BaseBuildingObject);
            }
            else if (obj.BuildingPlace != null)
            {
                objects.Add(obj.BuildingPlace);
            }
        }
        return objects;
    }

    #endregion

    #region UI and object serach function

    /// <summary>
    /// Splits on ',' and then on ':' with no trimming, and drops any pair without exactly two
    /// parts. For example, "name:Farm,desired_position:3;4" gives name→"Farm" and
    /// desired_position→"3;4". A repeated key makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, string> ParseFilter(string filter)
    {
        var res = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(filter))
        {
            foreach (var pair in filter.Split(','))
            {
                var spl = pair.Split(':');
                if (spl.Length == 2)
                {
                    res.Add(spl[0], spl[1]);
                }
            }
        }
        return res;
    }

    private List<GamePlayBlockItemUI> FindUI(GamePlayBlockItemUITypes itemType, Dictionary<string, string> filter)
    {
        var uiItems = new List<GamePlayBlockItemUI>();
        foreach (var item in availableToBlockUIItems)
        {
            if (ItemUIFitsFilter(item, itemType, filter))
            {
                uiItems.Add(item);
            }
        }
        // Both halves go through int.Parse, so a value like "1.5;2" throws. A value with a
        // different number of ';' parts is ignored and the list keeps set order.
        if (filter.ContainsKey("desired_position"))
        {
            var spl = filter["desired_position"].Split(';');
            if (spl.Length == 2)
            {
                var desiredPosition = new Vector2(int.Parse(spl[0]), int.Parse(spl[1]));
                // transform.position converts to Vector2, dropping z. OrderBy is stable, so items
                // at equal distance keep their earlier order.
                uiItems = uiItems.OrderBy(x => Vector2.Distance(x.transform.position, desiredPosition)).ToList();
            }
        }
        return uiItems;
    }

    /// <summary>
    /// Only the "name" key is tested, as a case-sensitive substring of itemUI.Name. Other keys such
    /// as desired_position do not affect matching.
    /// </summary>
    private bool ItemUIFitsFilter(GamePlayBlockItemUI itemUI, GamePlayBlockItemUITypes itemType, Dictionary<string, string> filter)
    {
        if (!itemUI.Types.Contains(itemType))
        {
            return false;
        }
        if (filter.ContainsKey("name"))
        {
            if (!itemUI.Name.Contains(filter["name"]))
            {
                return false;
            }
        }

        return true;
    }

    private List<BaseInObject> FindObjectWithFilter<T>(Dictionary<string, string> filter) where T : BaseInObject
    {
        var objects = new List<BaseInObject>();
        foreach (var obj in GameManager.I.SimpleObjects)
        {
            // Matches T or any subclass of it, unlike the exact-type check in ObjectBlocked.
            if (obj.GetType() == typeof(T) || obj.GetType().IsSubclassOf(typeof(T)))
            {
                if (filter.ContainsKey("name"))
                {
                    if (obj.gameObject.name.Contains(filter["name"]))
                    {
                        objects.Add(obj);
                    }
                }
                else
                {
                    objects.Add(obj);
                }
            }
        }
        if (filter.ContainsKey("desired_position"))
        {
            var spl = filter["desired_position"].Split(';');
            if (spl.Length == 2)
            {
                var desiredPosition = new Vector2(int.Parse(spl[0]), int.Parse(spl[1]));
                // Sorted nearest first by the object's Node position.
                objects = objects.OrderBy(x => Vector2.Distance(x.Node.Position, desiredPosition)).ToList();
            }
        }
        return objects;
    }

    private List<BuildingObjectController> FindBuildingWithFilter<T>(Dictionary<string, string> filter) where T : BaseInObject
    {
        var buildingControllers = new List<BuildingObjectController>();
        foreach (var buildingController in GameManager.I.BuildingObjectControllersObjects)
        {
            // A controller shows its building object if present, otherwise its building place.
            // Controllers with neither are skipped.
            BaseInObject building = buildingController.BaseBuildingObject;
            if (building == null)
            {
                building = buildingController.BuildingPlace;
            }
            if (building == null)
            {
                continue;
            }

            if (building.GetType() == typeof(T) || building.GetType().IsSubclassOf(typeof(T)))
            {
                if (filter.ContainsKey("name"))
                {
                    if (building.gameObject.name.Contains(filter["name"]))
                    {
                        buildingControllers.Add(buildingController);
                    }
                }
                else
                {
                    buildingControllers.Add(buildingController);
                }
            }
        }
        if (filter.ContainsKey("desired_position"))
        {
            var spl = filter["desired_position"].Split(';');
            if (spl.Length == 2)
            {
                var desiredPosition = new Vector2(int.Parse(spl[0]), int.Parse(spl[1]));

                BuildingObjectController tmp = null;
                // Bubble sort by distance from the desired position, nearest first. Each pass
                // swaps adjacent pairs that are out of order, and Count passes are enough for
                // every item to reach its place. For example, distances 5, 2, 3 become 2, 3, 5
                // after the first pass.
                for (int i = 0; i < buildingControllers.Count; i++)
                {
                    for (int j = 0; j < buildingControllers.Count - 1; j++)
                    {
                        BaseInObject first = buildingControllers[j].BaseBuildingObject;
                        if (first == null)
                        {
                            first = buildingControllers[j].BuildingPlace;
                        }
                        // The list built above holds only controllers that had a building object
                        // or place, so these skips guard against one becoming null since then.
                        if (first == null)
                        {
                            continue;
                        }

                        BaseInObject second = buildingControllers[j + 1].BaseBuildingObject;
                        if (second == null)
                        {
                            second = buildingControllers[j + 1].BuildingPlace;
                        }
                        if (second == null)
                        {
                            continue;
                        }

                        var firstDistance = Vector2.Distance(first.Node.Position, desiredPosition);
                        var secondDistance = Vector2.Distance(second.Node.Position, desiredPosition);

                        if (firstDistance > secondDistance)
                        {
                            tmp = buildingControllers[j + 1];
                            buildingControllers[j + 1] = buildingControllers[j];
                            buildingControllers[j] = tmp;
                        }
                    }
                }
            }
        }
        return buildingControllers;
    }

    #endregion
}
