/*
 * Base behaviour for placeable buildings. It waits until the game manager reports initialisation,
 * then keeps an upgrade icon in step with the resources held and with the object's order state. It
 * builds each building's action list, adding a break action chosen by building type. Upgrade and
 * pre-destroy hooks raise events, and an upgrade also awards score. A build effect is created on
 * first use and hides the building's sprites while build, upgrade or repair work runs. Subclasses
 * supply the ObjectActions storage and can add actions through AddAdditionalActions.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BuildingObject : BaseInObject, ISelectableObject
{
    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check even when
    /// nobody subscribed.
    /// </summary>
    public virtual event Action<BuildingObject, int> OnSuccessUpgrade = (a,b) => { };
    public virtual event Action<BuildingObject> PreSuccessDestroy = a => { };
    public virtual event Action<string> OnBuilt = a => { };

    [SerializeField] private SpriteRenderer selectSprite;
    [SerializeField] private SpriteRenderer redSelectSprite;
    
    [SerializeField] protected IconAvailableUpgrade iconAvailableUpgradeBar;

    [SerializeField] protected GameObject buildEffect;
    /// <summary>
    /// Instantiated at the building's position on first access and reused afterwards; OnDestroy
    /// removes it together with the building.
    /// </summary>
    private GameObject BuildInstanceEffect
    {
        get
        {
            if (buildInstanceEffect == null)
            {
                buildInstanceEffect = Instantiate(buildEffect, transform.position, Quaternion.identity);
            }

            return buildInstanceEffect;
        }
    }

    private GameObject buildInstanceEffect;

    public BuildingObjectController BuildingObjectController;
    public UpgradeBuildingAction UpgradeBuildingAction;
    public abstract List<BaseObjectAction> ObjectActions { get; set; }
    private bool canSelect = true;
    public int Upgrade = 1;
    public int MaxUpgrade = 1;
    public bool IsDestroying;

    /// <summary>
    /// The base work rate is scaled by the Hammer slot prize, so a base of 0.02 with a prize value
    /// of 1.5 gives 0.03.
    /// </summary>
    protected override float DeltaTimeWork => base.DeltaTimeWork * SlotUtils.GetSlotPrizeValue(SlotPrizeType.Hammer);

    public virtual bool CanUpgrade
    {
        // True while at least one level remains: Upgrade 1 with MaxUpgrade 1 gives 1 >= 2, false;
        // Upgrade 2 with MaxUpgrade 3 gives true.
        get { return MaxUpgrade >= Upgrade + 1; }
    }

    public bool CanSelect
    {
        get => canSelect;
        set => canSelect = value;
    }

    public override void Start()
    {
        StartCoroutine(DelayStart());
    }

    public virtual void AfterBuildProcess(object metadata){
      
    }

    /// <summary>
    /// With additional true the caller's list is copied, so the entries added below stay out of it;
    /// with false the caller's list itself is stored and receives those entries.
    /// </summary>
    public void SetActions(List<BaseObjectAction> objectActions, bool additional = true)
    {
        if (additional == true)
        {
            ObjectActions = new List<BaseObjectAction>();
            ObjectActions.AddRange(objectActions);
        }
        else
        {
            ObjectActions = objectActions;
        }

        AddAdditionalActions();

        // This loop walks the list passed in, so TargetObject is set only on build actions from
        // that list.
        foreach (var objectAction in objectActions)
        {
            if (objectAction is BuildObjectAction)
            {
                (objectAction as BuildObjectAction).TargetObject = this;
            }
        }

        if (this is IStuckWithFullStorageObject)
        {
            ObjectActions.Add(new CancelFullStorageAction());
        }
        // Markets never get a break action here; other buildings get one matching their type
        // unless a BreakBuildingAction or subclass is already present.
        if(!(this is MarketObject))
        {
            if (!ObjectActions.Exists(x => x is BreakBuildingAction))
            {
                if (this is HouseObject)
                {
                    ObjectActions.Add(new BreakTownHallAction());
                }
                else if (this is TradingPostObject)
                {
                    ObjectActions.Add(new BreakTradingPostAction());
                }
                else if(this is BarnObject)
                {
                    ObjectActions.Add(new BreakBarnAction());
                }
                else
                {
                    ObjectActions.Add(new BreakBuildingAction());
                }
            }
        }
        // A building without a build action loses every BreakBuildingAction and every subclass
        // instance, including any added just above.
        if (!ObjectActions.Exists(x => x is BuildObjectAction))
        {
            ObjectActions.RemoveAll(x => x is BreakBuildingAction);
        }
    }

    protected virtual void AddAdditionalActions()
    {

    }

    public virtual void OnUpgradeAtGame()
    {
        LocalSingletonBehaviour<LevelTaskBuildingController>.I.CheckBuildingTasks();
    }

    public virtual void OnBuildedAtGame()
    {
        LocalSingletonBehaviour<LevelTaskBuildingController>.I.CheckBuildingTasks();
    }

    public virtual void OnBuildedAtStart()
    {
        LocalSingletonBehaviour<LevelTaskBuildingController>.I.CheckBuildingTasks();
    }

    protected virtual IEnumerator DelayStart()
    {
        // Polls once per frame until the game manager finishes initialising, so the resource and
        // upgrade checks below see a ready game.
        while (!LocalSingletonBehaviour<GameManager>.I.GameInited)
        {
            yield return null;
        }

        LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();

        if (iconAvailableUpgradeBar != null)
        {
            iconAvailableUpgradeBar.LevelUpgrade = Upgrade;
        }

        // Availability is evaluated only while another level exists and an upgrade action with its
        // resource list is assigned.
        if (CanUpgrade && iconAvailableUpgradeBar != null && UpgradeBuildingAction != null)
        {
            iconAvailableUpgradeBar.IsAvailable =
                LocalSingletonBehaviour<GameManager>.I.RequiredResourcesExistMaxCharacters(
                    UpgradeBuildingAction.NeedResources);
        }

        UpdateUpgradeIconState();
    }

    protected override void OnResourcesChanged(List<Resource> resources)
    {
        base.OnResourcesChanged(resources);

        if (iconAvailableUpgradeBar != null && UpgradeBuildingAction != null)
        {
            iconAvailableUpgradeBar.IsAvailable =
                LocalSingletonBehaviour<GameManager>.I.RequiredResourcesExistMaxCharacters(
                    UpgradeBuildingAction.NeedResources);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        
        UpdateUpgradeIconState();
    }

    protected virtual void UpdateUpgradeIconState()
    {
        if (iconAvailableUpgradeBar)
        {
            // Shown only while an upgrade is possible and the overseer holds no order for this
            // building.
            iconAvailableUpgradeBar.gameObject.SetActive(CanUpgrade && !LocalSingletonBehaviour<OverseerController>.I.ObjectInOrder(this));
        }
    }
    protected virtual void OnUpgrade(string actionKey, int upgrade)
    {
        // Score grows with the level reached: upgrade 3 adds 150 points at the building's
        // position.
        LocalSingletonBehaviour<GameManager>.I.AddScores(transform.position, upgrade * 50);
        OnSuccessUpgrade(this, upgrade);
        UpdateUpgradeIconState();
    }

    protected virtual void PreDestroyBuilding()
    {
        PreSuccessDestroy(this);
    }

    public override bool CanBeUsed()
    {
        return true;
    }

    public void SetHighlight(bool value)
    {
        if (selectSprite != null)
        {
            // The non-short-circuit AND shows the normal outline when the path is clear and the
            // red one when blocked; passing false hides both.
            selectSprite.gameObject.SetActive(!PathBlocked & value);
        }
        if (redSelectSprite != null)
        {
            redSelectSprite.gameObject.SetActive(PathBlocked & value);
        }
    }

    /// <summary>
    /// Only build, upgrade and repair actions switch the effect on and hide the sprites; switching
    /// off applies to any action and always re-enables the sprites.
    /// </summary>
    protected void TrySetActiveBuildEffect(BaseObjectAction action, bool value)
    {
        if (value == true)
        {
            if (action is BuildObjectAction || action is UpgradeBuildingAction || action is RepairBuildingAction)
            {
                BuildInstanceEffect.SetActive(value);

                foreach (var spriteRenderer in objectSpriteRenderers)
                {
                    spriteRenderer.enabled = !value;
                }
            }
        }
        else
        {
            BuildInstanceEffect.SetActive(value);
            foreach (var spriteRenderer in objectSpriteRenderers)
            {
                spriteRenderer.enabled = !value;
            }
        }
    }

    protected override void OnDestroy()
    {
        Destroy(buildInstanceEffect);
        base.OnDestroy();
    }
}
