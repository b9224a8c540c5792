/*
 * Drives the first-level tutorial as a chain of event handlers, each stage unsubscribing itself
 * and subscribing the next. The stages are: select and work the first wheat field, work two more
 * fields, sell at the trading post, collect coins, order work on a building place, and optionally
 * take the level's puzzle. Each stage blocks every world object and UI item except the one the
 * player should touch, then shows an arrow and a localized hint there. Many stages wait for the
 * action panel's OnItemsUpdated and a short coroutine delay before reading button positions.
 * RemoveAllCallbacks and StopTutorial undo the subscriptions, the puzzle lock and a temporary
 * water change on the first field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial01 : BaseTutorial
{
    // VARIABLES

    BaseInObject firstField;

    /// <summary>
    /// While fieldNoWater is true and firstFieldController is set, StopTutorial writes
    /// savedWaterValue back to the field; OnWheatSelected2 clears both.
    /// </summary>
    bool fieldNoWater;
    BuildingObjectController firstFieldController;
    int savedWaterValue;

    /// <summary>
    /// Each pair links one of the two extra wheat fields to the arrow pointing at it, so the right
    /// arrow can be hidden when that field is ordered.
    /// </summary>
    System.Tuple<BaseInObject, GameObject> arrowOtherField1, arrowOtherField2;
    /// <summary>
    /// Counts of order and arrival events seen during the two-field stage; the stage ends at two of
    /// each.
    /// </summary>
    int countOtherFieldsHarvested, countOtherFieldsHarvestedArrived;


    // PUBLIC METHODS

    public override void Launch()
    {
        // Puzzle taking stays off for the whole tutorial until IEWaitFinalHint or
        // RemoveAllCallbacks sets it back to true.
        base.Launch();
        LocalSingletonBehaviour<PuzzleManager>.I.CanTakePuzzlesOnLevel = false;

        // Formatted into the filter "desired_position:-200;-200" for GetObjects below.
        Vector2 desiredPos = new Vector2(-200f, -200f);

        // Blocks every object one by one so that only the field unblocked next can be interacted
        // with.
        foreach (var o in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(o);
        }
        // Indexes [0], so the level must contain a wheat field at that position or this throws.
        firstField = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<WheatFieldObject>(string.Format("desired_position:{0};{1}", desiredPos.x, desiredPos.y))[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(firstField);

        MoveArrow(firstField.transform.position, ArrowSide.RightTop, 45f, 15f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_1"), new Vector2(0.5f, 0.49f), new Vector2(0.5f, 0.49f), 0f);

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnWheatSelected1;
    }

    void OnWheatSelected1(ISelectableObject wheat)
    {
        // Ignores null and non-wheat selections, leaving the handler attached until a wheat field
        // is picked.
        if (wheat != null && wheat is WheatFieldObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnWheatSelected1;

            // Blocks the VoidHighlightChecker UI item so the player stays on the selected field
            // while the action panel fills.
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);

            HideArrows();
            HideHint(false);

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(wheat as BaseInObject);

            // The work button's position is only read once the action panel reports its items
            // updated; DelayOnWheatSelected1 detaches itself on the first call.
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnWheatSelected1;
        }
    }

    void DelayOnWheatSelected1()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnWheatSelected1;

        StartCoroutine(IEDelayOnWheatSelected1());
    }

    IEnumerator IEDelayOnWheatSelected1()
    {
        // Short scaled-time wait so the button is read on a later frame than the OnItemsUpdated
        // call, after the panel has placed it.
        yield return new WaitForSeconds(0.01f);
        GamePlayBlockItemUI button = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
        RectTransform arrow = GetFreeArrowUI();
        // Places the arrow on the button's world position, then keeps only its anchored x and
        // fixes y at 150 for the target passed to MoveArrowUI.
        arrow.position = button.GetComponent<RectTransform>().position;
        Vector3 pos = new Vector3(arrow.anchoredPosition.x, 150f);
        MoveArrowUI(arrow, pos, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_2"), new Vector2(0.5f, 0.335f), new Vector2(0.5f, 0.335f), 0f);

        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnWheatAddedInOrder1;
    }

    /// <summary>
    /// Runs once the work order goes in; everything is blocked while the overseer goes to the field
    /// and comes back.
    /// </summary>
    void OnWheatAddedInOrder1(BaseInObject wheat)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnWheatAddedInOrder1;

        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockAllUI();

        HideArrows();
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_3"), new Vector2(0.5f, 0.15f), new Vector2(0.5f, 0.15f), 0f);

        // Starts listening for the notification that OnFieldHarvested handles; that handler stops
        // the observation itself.
        StartObserveEvent("OnFieldHarvested");

        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent += OnArriveWheatField;
    }

    /// <summary>
    /// Fired on the return home after the first harvest; it reopens the world and points back at
    /// the first field.
    /// </summary>
    void OnArriveWheatField(BaseInObject wheat)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= OnArriveWheatField;

        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllUI();
        // The field is also unblocked by itself, since OnWheatSelected1 blocked it with
        // BlockObject.
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(wheat);
        
        MoveArrow(firstField.transform.position, ArrowSide.RightTop, 45f, 15f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_4"), new Vector2(0.5f, 0.485f), new Vector2(0.5f, 0.485f), 0f);

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnWheatSelected2;
    }

    /// <summary>
    /// Empties the first field's water after its harvest, keeping the old value and the building
    /// controller so StopTutorial can put the water back if the tutorial ends early.
    /// </summary>
    void OnFieldHarvested(Notification notification)
    {
        StopObserveEvent("OnFieldHarvested");

        // The controller is saved rather than only firstField so StopTutorial can reach the field
        // through BaseBuildingObject.
        fieldNoWater = true;
        firstFieldController = (firstField as BuildingObject).BuildingObjectController;
        savedWaterValue = (firstField as WheatFieldObject).CurrentWater;
        (firstField as WheatFieldObject).CurrentWater = 0;
    }

    void OnWheatSelected2(ISelectableObject wheat)
    {
        if (wheat != null && wheat is WheatFieldObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnWheatSelected2;

            // From here StopTutorial no longer restores savedWaterValue; the field keeps whatever
            // water it has.
            fieldNoWater = false;
            firstFieldController = null;

            HideArrows();
            HideHint(false);

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(wheat as BaseInObject);

            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnArriveWheatField;
        }
    }

    /// <summary>
    /// Same pattern as DelayOnWheatSelected1: runs once on the panel update, then defers to a
    /// coroutine.
    /// </summary>
    void DelayOnArriveWheatField()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnArriveWheatField;

        StartCoroutine(IEDelayOnArriveWheatField());
    }

    IEnumerator IEDelayOnArriveWheatField()
    {
        yield return new WaitForSeconds(0.01f);
        GamePlayBlockItemUI button = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
        RectTransform arrow = GetFreeArrowUI();
        arrow.position = button.GetComponent<RectTransform>().position;
        Vector3 pos = new Vector3(arrow.anchoredPosition.x, 150f);
        MoveArrowUI(arrow, pos, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_5"), new Vector2(0.5f, 0.335f), new Vector2(0.5f, 0.335f), 0f);

        // Two listeners at once: the order hides the hint, and the later arrival home moves on to
        // the two-field stage.
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnWheatAddedInOrder2;
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent += OnArriveHomeWheat;
    }

    void OnWheatAddedInOrder2(BaseInObject wheat)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnWheatAddedInOrder2;

        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(wheat);

        HideArrows();
        HideHint(false);
    }

    void OnArriveHomeWheat(BaseInObject wheat)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= OnArriveHomeWheat;

        // Formatted into "desired_position:300;-100" to pick out the two extra fields.
        Vector2 pos = new Vector2(300f, -100f);

        foreach (var o in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(o);
        }
        // Unblocks the VoidHighlightChecker UI item blocked in OnWheatSelected1, after the loop
        // has blocked every object.
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        // The lookup must return at least two fields; only the first two are used.
        List<BaseInObject> wheatFields = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<WheatFieldObject>(string.Format("desired_position:{0};{1}", pos.x, pos.y));
        BaseInObject field1 = wheatFields[0];
        BaseInObject field2 = wheatFields[1];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(field1);
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(field2);

        // MoveArrow returns the arrow object, which is kept with its field so
        // OnOtherWheatAddedInOrder can hide that one arrow.
        GameObject arr1 = MoveArrow(field1.transform.position, ArrowSide.Left, 80f, 15f);
        GameObject arr2 = MoveArrow(field2.transform.position, ArrowSide.LeftTop, 45f, 15f);
        arrowOtherField1 = new System.Tuple<BaseInObject, GameObject>(field1, arr1);
        arrowOtherField2 = new System.Tuple<BaseInObject, GameObject>(field2, arr2);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_6"), new Vector2(0.5f, 0.535f), new Vector2(0.5f, 0.535f), new Vector2(-245f, 0f));

        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnOtherWheatAddedInOrder;
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent += OnArriveHomeOtherWheat;
    }

    /// <summary>
    /// Counts every order event while attached, not just those for the two fields; the handler
    /// detaches on the second.
    /// </summary>
    void OnOtherWheatAddedInOrder(BaseInObject wheat)
    {
        countOtherFieldsHarvested++;
        if (countOtherFieldsHarvested >= 2)
        {
            LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnOtherWheatAddedInOrder;
        }

        // Reference comparison against both stored fields; an object matching neither hides no
        // arrow but is still counted and blocked.
        if (arrowOtherField1.Item1 == wheat)
        {
            HideArrow(arrowOtherField1.Item2);
        }
        if (arrowOtherField2.Item1 == wheat)
        {
            HideArrow(arrowOtherField2.Item2);
        }

        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(wheat);
    }

    /// <summary>
    /// Waits for two arrivals home before pointing at the trading post; earlier arrivals only raise
    /// the count.
    /// </summary>
    void OnArriveHomeOtherWheat(BaseInObject wheat)
    {
        countOtherFieldsHarvestedArrived++;
        if (countOtherFieldsHarvestedArrived >= 2)
        {
            LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= OnArriveHomeOtherWheat;
        }

        if (countOtherFieldsHarvestedArrived >= 2)
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);

            // Takes the first TradingPostObject; the level must have one.
            BaseInObject tradingPost = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<TradingPostObject>()[0];
            LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(tradingPost);

            MoveArrow(tradingPost.transform.position, ArrowSide.LeftBot, 45f, 15f);
            ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_7"), new Vector2(0.5f, 0.55f), new Vector2(0.5f, 0.55f), 0f);

            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnTradingPostSelected;
        }
    }

    /// <summary>
    /// Reacts to the first selection event without checking the selected object's type, unlike the
    /// wheat handlers.
    /// </summary>
    void OnTradingPostSelected(ISelectableObject tradingPost)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected;

        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);

        HideArrows();
        HideHint(false);
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(tradingPost as BaseInObject);

        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnTradingPostSelected;
    }

    void DelayOnTradingPostSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTradingPostSelected;

        StartCoroutine(IEOnTradingPostSelected());
    }

    /// <summary>
    /// Same delayed work-button arrow as the wheat stages, but the next step waits for an action
    /// click rather than an order.
    /// </summary>
    IEnumerator IEOnTradingPostSelected()
    {
        yield return new WaitForSeconds(0.01f);
        GamePlayBlockItemUI button = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
        RectTransform arrow = GetFreeArrowUI();
        arrow.position = button.GetComponent<RectTransform>().position;
        Vector3 pos = new Vector3(arrow.anchoredPosition.x, 150f);
        MoveArrowUI(arrow, pos, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_8"), new Vector2(0.5f, 0.335f), new Vector2(0.5f, 0.335f), 0f);

        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnSellActionClicked;
    }

    void OnSellActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnSellActionClicked;

        HideLastArrow();

        StartCoroutine(IEPanelSellOpen());
    }

    /// <summary>
    /// Waits 0.23 seconds of unscaled time, so a paused or slowed game still reaches the sell-panel
    /// setup.
    /// </summary>
    IEnumerator IEPanelSellOpen()
    {
        yield return new WaitForSecondsRealtime(0.23f);

        // Blocks every sell-panel button, then unblocks only sell-all afterwards so it stays
        // usable even if the loop covered it.
        foreach (GamePlayBlockItemUI ui in LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellButton))
        {
            ui.Blocked = true;
        }

        GamePlayBlockItemUI sellAllResourcesButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellItemSoldAllButton)[0];
        sellAllResourcesButton.Blocked = false;

        RectTransform arrowSellAll = GetFreeArrowUI();
        arrowSellAll.position = sellAllResourcesButton.GetComponent<RectTransform>().position;
        // Target is 150 units below and 50 left of the button: an anchored (100, 40) gives (50,
        // -110).
        MoveArrowUI(arrowSellAll, arrowSellAll.anchoredPosition - Vector2.up * 150f - Vector2.right * 50f, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.Bot, -30f, 35f);

        // The hint offset is read from the arrow after MoveArrowUI: an anchored y of -110 gives
        // -330.
        float innerOffset = arrowSellAll.anchoredPosition.y - 220f;
        ShowHint(true, LocalizationManager.GetLocalizedString("hint_1_9"), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), innerOffset);

        // The observed name matches OnItemSell, which stops observing on the first sale.
        StartObserveEvent("OnItemSell");
    }

    /// <summary>
    /// After a sale, points at every sell slot and at the sold-sum field at once, then waits before
    /// moving to the OK button.
    /// </summary>
    void OnItemSell(Notification notification)
    {
        StopObserveEvent("OnItemSell");

        HideLastArrow();

        ShowHint(true, LocalizationManager.GetLocalizedString("hint_1_10"), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), 130f, null, true, 3f);

        List<GamePlayBlockItemUI> resourcesUI = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellSlotButton);
        GamePlayBlockItemUI soldCoins = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellSoldSum)[0];
        // One arrow per slot item returned, each targeted 150 units above its slot.
        foreach (GamePlayBlockItemUI ui in resourcesUI)
        {
            RectTransform arrow = GetFreeArrowUI();
            arrow.position = ui.GetComponent<RectTransform>().position;
            MoveArrowUI(arrow, arrow.anchoredPosition + Vector2.up * 150f, new Vector2(0.5f, 0.435f), new Vector2(0.5f, 0.435f), ArrowSide.Top, 210f, 35f);
        }
        RectTransform arrowCoins = GetFreeArrowUI();
        arrowCoins.position = soldCoins.GetComponent<RectTransform>().position;
        MoveArrowUI(arrowCoins, arrowCoins.anchoredPosition, new Vector2(0.5f, 0.435f), new Vector2(0.5f, 0.435f), ArrowSide.Top, 190f, 35f);

        StartCoroutine(IEWaitPanelSellHint());
    }

    IEnumerator IEWaitPanelSellHint()
    {
        // Three unscaled seconds, so the arrows stay up even if game time is paused.
        yield return new WaitForSecondsRealtime(3f);
        // Clears the slot and sum arrows, then attaches to OnSold of the PanelSell window, looked
        // up by name, before the OK button is unblocked.
        HideArrows();

        (LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>()).OnSold += OnPanelSellSold;

        GamePlayBlockItemUI sellButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellOkButton)[0];
        sellButton.Blocked = false;
        RectTransform arrow = GetFreeArrowUI();
        // The arrow starts 65 world units above the OK button.
        arrow.position = sellButton.GetComponent<RectTransform>().position + Vector3.up * 65f;
        MoveArrowUI(arrow, arrow.anchoredPosition, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.Top, 0, 35f);

        ShowHint(true, LocalizationManager.GetLocalizedString("hint_1_11"), new Vector2(0.6f, 0.5f), new Vector2(0.6f, 0.5f), arrow.anchoredPosition.y + 200f);
    }

    /// <summary>
    /// After selling, lifts every restriction and waits for coins to arrive.
    /// </summary>
    void OnPanelSellSold(List<Resource> resourecs)
    {
        (LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>()).OnSold -= OnPanelSellSold;

        // Each object and UI item is unblocked on its own and then by the bulk calls, so nothing
        // blocked individually or in bulk stays blocked.
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects().ForEach(x =>
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(x);
        });
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI().ForEach(x =>
        {
            x.Blocked = false;
        });
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllUI();

        HideArrows();
        HideAllHints();

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_12"), new Vector2(0.5f, 0.15f), new Vector2(0.5f, 0.15f), 0f);

        LocalSingletonBehaviour<GameManager>.I.OnResourcesAdded += OnResourcesAdded;
    }

    /// <summary>
    /// Batches without coins are ignored and the handler stays attached; the first batch with a
    /// coin count above zero runs the stage and detaches it.
    /// </summary>
    void OnResourcesAdded(List<Resource> resources, BaseWorker worker)
    {
        if (LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Coin, resources) > 0)
        {
            HideHint(false);
            GamePlayBlockItemUI coinsUI = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelResourceCoins)[0];
            RectTransform arrow = GetFreeArrowUI();
            // Arrow starts 45 units left and 25 up from the coin counter.
            arrow.position = coinsUI.GetComponent<RectTransform>().position + Vector3.left * 45f + Vector3.up * 25f;
            MoveArrowUI(arrow, arrow.anchoredPosition, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.RightBot, 75f, 35f);

            ShowHint(true, LocalizationManager.GetLocalizedString("hint_1_13"), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), new Vector2(-200f, -275f), null, true, 3f);

            StartCoroutine(IEWaitCoinsHint());

            LocalSingletonBehaviour<GameManager>.I.OnResourcesAdded -= OnResourcesAdded;
        }
    }

    /// <summary>
    /// After the coin hint, either goes straight to the building action hint, if a BuildingPlace is
    /// already selected, or points at the first BuildingPlace and waits for a selection.
    /// </summary>
    IEnumerator IEWaitCoinsHint()
    {
        yield return new WaitForSecondsRealtime(3f);
        HideArrows();
        HideAllHints();

        foreach (var o in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(o);
        }

        // A player who has already selected the building place skips the selection step and the
        // OnItemsUpdated wait.
        if (LocalSingletonBehaviour<InteractObjectController>.I.SelectedObject is BuildingPlace)
        {
            ShowBuildingActionHint();
        }
        else
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            BaseInObject buildingPlace = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BuildingPlace>()[0];
            LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(buildingPlace);

            MoveArrow(buildingPlace.transform.position, ArrowSide.RightBot, 45f, 15f);
            ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_14"), new Vector2(0.49f, 0.42f), new Vector2(0.49f, 0.42f), 0f);

            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnBuildingPlaceSelected;
        }
    }

    /// <summary>
    /// Reacts to any selection without a type check, then waits for the action panel update as the
    /// other stages do.
    /// </summary>
    void OnBuildingPlaceSelected(ISelectableObject buildingPlace)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnBuildingPlaceSelected;

        HideArrows();
        HideHint(false);

        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayShowBuildingActionHint;
    }

    void DelayShowBuildingActionHint()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayShowBuildingActionHint;

        StartCoroutine(IEDelayShowBuildingActionHint());
    }

    /// <summary>
    /// Detaches DelayShowBuildingActionHint again before the same short wait as the other delayed
    /// stages.
    /// </summary>
    IEnumerator IEDelayShowBuildingActionHint()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayShowBuildingActionHint;

        yield return new WaitForSeconds(0.01f);

        ShowBuildingActionHint();
    }

    /// <summary>
    /// Shared by both branches of IEWaitCoinsHint: blocks the building place and the
    /// VoidHighlightChecker item, then shows the work-button arrow after a short wait.
    /// </summary>
    void ShowBuildingActionHint()
    {
        BaseInObject buildingPlace = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BuildingPlace>()[0];

        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(buildingPlace);

        StartCoroutine(IEShowBuildingActionHint());
    }

    IEnumerator IEShowBuildingActionHint()
    {
        yield return new WaitForSeconds(0.01f);
        GamePlayBlockItemUI button = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
        RectTransform arrow = GetFreeArrowUI();
        arrow.position = button.GetComponent<RectTransform>().position;
        Vector3 pos = new Vector3(arrow.anchoredPosition.x, 150f);
        MoveArrowUI(arrow, pos, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_15"), new Vector2(0.5f, 0.335f), new Vector2(0.5f, 0.335f), 0f);

        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnBuildingPlaceAddedInOrder;
    }

    /// <summary>
    /// Once the building order is placed, points at the level state panel and blocks all objects
    /// again.
    /// </summary>
    void OnBuildingPlaceAddedInOrder(BaseInObject @object)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnBuildingPlaceAddedInOrder;

        HideArrows();

        GamePlayBlockItemUI levelStateUI = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelLevelState)[0];
        RectTransform arrow = GetFreeArrowUI();
        arrow.position = levelStateUI.GetComponent<RectTransform>().position;
        MoveArrowUI(arrow, arrow.anchoredPosition, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.LeftBot, 140f, 35f);

        ShowHint(true, LocalizationManager.GetLocalizedString("hint_1_16"), new Vector2(0.65f, 1f), new Vector2(0.65f, 1f), -330f, null, true, 5f);

        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockAllObjects();

        // If the current level's puzzle status is already true, the tutorial ends here and the
        // puzzle step is skipped.
        if (LocalSingletonBehaviour<PuzzleManager>.I.GetPuzzleStatus(LocalSingletonBehaviour<GameManager>.I.LevelNumber))
        {
            StopTutorial();
        }
        else
        {
            StartCoroutine(IEWaitFinalHint());
        }
    }

    IEnumerator IEWaitFinalHint()
    {
        // Scaled wait of four seconds, unlike the unscaled waits used by the sell and coin stages.
        yield return new WaitForSeconds(4f);

        // Without this setting the tutorial ends without showing the puzzle.
        if (GlobalSingletonBehaviour<ProjectSettings>.I.isLORVOZA_Collector)
        {
            HideArrows();

            BaseInObject puzzle = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<PuzzleObject>()[0];

            // Reopens puzzle taking, turned off in Launch, so the player can take the puzzle being
            // pointed at.
            LocalSingletonBehaviour<PuzzleManager>.I.CanTakePuzzlesOnLevel = true;

            MoveArrow(puzzle.transform.position, ArrowSide.RightBot, 45f, 15f);
            ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_17"), new Vector2(0.49f, 0.27f), new Vector2(0.49f, 0.27f), 0f);

            LocalSingletonBehaviour<PuzzleManager>.I.OnPuzzleStatusChanged += OnPuzzleStatusChanged;
        }
        else
        {
            StopTutorial();
        }
    }

    /// <summary>
    /// Status changes for other levels are ignored; only the current level's change ends the
    /// tutorial.
    /// </summary>
    void OnPuzzleStatusChanged(int level)
    {
        if (LocalSingletonBehaviour<GameManager>.I.LevelNumber == level)
        {
            StopTutorial();
        }
    }

    /// <summary>
    /// Detaches every handler this class attaches to a C# event; removing a handler that is not
    /// attached does nothing, so this is correct at any stage.
    /// </summary>
    protected override void RemoveAllCallbacks()
    {
        LocalSingletonBehaviour<PuzzleManager>.I.OnPuzzleStatusChanged -= OnPuzzleStatusChanged;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnWheatSelected1;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnWheatSelected1;
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnWheatAddedInOrder1;
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= OnArriveWheatField;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnWheatSelected2;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnArriveWheatField;
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnWheatAddedInOrder2;
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= OnArriveHomeWheat;

        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnOtherWheatAddedInOrder;
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= OnArriveHomeOtherWheat;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTradingPostSelected;

        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnSellActionClicked;

        (LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>()).OnSold -= OnPanelSellSold;
        LocalSingletonBehaviour<GameManager>.I.OnResourcesAdded -= OnResourcesAdded;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnBuildingPlaceSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayShowBuildingActionHint;
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnBuildingPlaceAddedInOrder;

        // Puzzle taking is turned back on whether or not the puzzle stage was reached.
        LocalSingletonBehaviour<PuzzleManager>.I.CanTakePuzzlesOnLevel = true;
    }

    /// <summary>
    /// Puts back the first field's saved water if the tutorial stops between OnFieldHarvested and
    /// OnWheatSelected2, then runs the base stop.
    /// </summary>
    public override void StopTutorial()
    {
        // Goes through the saved controller's BaseBuildingObject and writes only when that is
        // still a WheatFieldObject.
        if (fieldNoWater && firstFieldController != null && firstFieldController.BaseBuildingObject is WheatFieldObject)
        {
            (firstFieldController.BaseBuildingObject as WheatFieldObject).CurrentWater = savedWaterValue;
        }

        base.StopTutorial();
    }
}
