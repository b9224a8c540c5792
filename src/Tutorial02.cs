/*
 * Runs a scripted tutorial that locks every game object and then leads the player through a fixed
 * chain: select the town hall, press a work action, use a building place, work the mill, sell at
 * the trading post, and upgrade the wheat field. Each stage unblocks one target, points an arrow
 * and a hint at it, and subscribes one handler. That handler unsubscribes itself, hides the
 * guides, and starts the next coroutine, so at most one stage listens at a time. The five
 * object-selection handlers also wait for PanelActions.OnItemsUpdated and a short delay before
 * pointing at a panel button. blockedSellUI carries the sell-panel buttons from IEPanelSellOpen to
 * OnPanelSold, and RemoveAllCallbacks detaches every handler the chain can leave attached.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using RENDATIA;
using TMPro;
using UnityEngine.Events;


/// <summary>
/// The stage reached is held only by which handler is subscribed and which coroutine is running. No
/// step counter is kept.
/// </summary>
public class Tutorial02 : BaseTutorial
{
    /// <summary>
    /// Filled in IEPanelSellOpen with the PanelSellButton items it blocks, and set back to
    /// unblocked in OnPanelSold. It is never cleared in this class, so items from earlier calls
    /// stay in it.
    /// </summary>
    private List<GamePlayBlockItemUI> blockedSellUI = new List<GamePlayBlockItemUI>();

    /// <summary>
    /// Calls the base launch first, then blocks every object from GetAllObjects. Nothing in the
    /// world reacts until a later stage unblocks a single target. IEWaitWorkersHint waits 4
    /// seconds, the same figure passed as the last ShowHint argument here.
    /// </summary>
    public override void Launch()
    {
        base.Launch();
        foreach (BaseInObject @object in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(@object);
        // First() throws InvalidOperationException if no CountWorkersText item is registered, so
        // that UI must exist when the tutorial launches.
        GamePlayBlockItemUI item = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.CountWorkersText).First();
        MoveArrow(item.transform.position, ArrowSide.Bot, 45f, 15f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_1"), new Vector2(0.5f, 0.6f), new Vector2(0.5f, 0.6f), 0f, null, true, 4f);
        StartCoroutine(IEWaitWorkersHint());
    }

    /// <summary>
    /// Hides the worker-count arrow after 4 s and pauses another 0.3 s. It then unblocks only the
    /// first TownHallObject and points at it. The handler is subscribed last, after the arrow and
    /// hint are in place.
    /// </summary>
    private IEnumerator IEWaitWorkersHint()
    {
        yield return new WaitForSeconds(4f);
        HideArrows();
        yield return new WaitForSeconds(0.3f);
        BaseInObject townHall = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<TownHallObject>().First();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(townHall);
        MoveArrow(townHall.transform.position, ArrowSide.Bot, 45f, 15f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_2"), new Vector2(0.5f, 0.45f), new Vector2(0.5f, 0.45f), 0f, null, false, 1f);
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnTownHallSelected;
    }

    /// <summary>
    /// OnObjectSelected can report other objects or null. Only a TownHallObject moves the tutorial
    /// on, and any other selection leaves this handler subscribed. On a match, the town hall is
    /// blocked again and the code waits for the action panel to refresh its items.
    /// </summary>
    private void OnTownHallSelected(ISelectableObject townHall)
    {
        if (townHall != null && townHall is TownHallObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTownHallSelected;
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            HideArrows();
            HideHint(false);
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(townHall as BaseInObject);
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnTownHallSelected1;
        }
    }

    /// <summary>
    /// Runs once. It removes itself before starting the coroutine, so later panel refreshes do not
    /// restart this stage.
    /// </summary>
    private void DelayOnTownHallSelected1()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTownHallSelected1;
        StartCoroutine(IEOnTownHallSelected1());
    }

    /// <summary>
    /// The 0.01 s wait puts the button lookup after the items-updated callback has returned. The
    /// arrow is first placed on the work button's world position. Its target then keeps the
    /// resulting anchoredPosition.x and fixes y at 150, so an x of 320 gives (320, 150, 0).
    /// </summary>
    private IEnumerator IEOnTownHallSelected1()
    {
        yield return new WaitForSeconds(0.01f);
        GamePlayBlockItemUI item1 = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton).First();
        RectTransform arrowUI1 = GetFreeArrowUI();
        arrowUI1.position = item1.GetComponent<RectTransform>().position;
        Vector3 finalPosition = new Vector3(arrowUI1.anchoredPosition.x, 150f);
        MoveArrowUI(arrowUI1, finalPosition, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_3"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0f, null, false, 1f);
        // Any action click moves on to the next stage, because the handler does not check which
        // action was clicked.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnHireWorkerActionClicked;
    }

    /// <summary>
    /// Removes itself, clears this stage's hint and arrow, and hands off to the coroutine.
    /// </summary>
    private void OnHireWorkerActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnHireWorkerActionClicked;
        HideHint(false);
        HideLastArrow();
        StartCoroutine(IEOnHireWorkerActionClicked(action, @object));
    }

    /// <summary>
    /// After 0.1 s it unblocks only the first BuildingPlace and points at it. The next handler,
    /// unlike OnTownHallSelected, accepts any selected object.
    /// </summary>
    private IEnumerator IEOnHireWorkerActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        yield return new WaitForSeconds(0.1f);
        BaseInObject buildingPlace = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BuildingPlace>().First();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(buildingPlace);
        MoveArrow(buildingPlace.transform.position, ArrowSide.RightBot, 45f, 15f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_4"), new Vector2(0.475f, 0.525f), new Vector2(0.475f, 0.525f), 0f, null, false, 1f);
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnBuildingPlaceSelected;
    }

    /// <summary>
    /// Advances on whatever is selected and blocks that object through an as-cast to BaseInObject.
    /// It then waits for the action panel to refresh.
    /// </summary>
    private void OnBuildingPlaceSelected(ISelectableObject buildingPlace)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnBuildingPlaceSelected;
        HideLastArrow();
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(buildingPlace as BaseInObject);
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayBuildingPlaceSelected;
    }

    /// <summary>
    /// One-shot, like DelayOnTownHallSelected1. It removes itself before starting the coroutine.
    /// </summary>
    private void DelayBuildingPlaceSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayBuildingPlaceSelected;
        StartCoroutine(IEBuildingPlaceSelected());
    }

    /// <summary>
    /// Looks up the first BuildingPlace again instead of using the selected object, and blocks it
    /// along with VoidHighlightChecker. It then repeats the work-button arrow placement: x follows
    /// the button, y is fixed at 150.
    /// </summary>
    private IEnumerator IEBuildingPlaceSelected()
    {
        yield return new WaitForSeconds(0.01f);
        BaseInObject buildingPlace = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BuildingPlace>().First();
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(buildingPlace);
        GamePlayBlockItemUI item1 = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton).First();
        RectTransform arrowUI1 = GetFreeArrowUI();
        arrowUI1.position = item1.GetComponent<RectTransform>().position;
        Vector3 finalPosition = new Vector3(arrowUI1.anchoredPosition.x, 150f);
        MoveArrowUI(arrowUI1, finalPosition, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_5"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0f, null, false, 1f);
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnBuildMillActionClicked;
    }

    /// <summary>
    /// Clears the guides and then lifts every block. It calls the bulk unblock methods and also
    /// unblocks each object and clears Blocked on each UI item one by one. The player then plays
    /// freely until IEWaitWheatAndFreeWorker's condition holds.
    /// </summary>
    private void OnBuildMillActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnBuildMillActionClicked;

        HideArrows();
        HideAllHints();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllUI();
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects().ForEach(x => LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(x));
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI().ForEach(x => x.Blocked = false);

        StartCoroutine(IEWaitWheatAndFreeWorker());
    }

    /// <summary>
    /// Polls every 0.2 s until the town hall has at least one worker, there is at least one Wheat,
    /// and a MillObject exists. millObject starts null, so the loop body always runs at least once.
    /// If workers = 1 and wheat = 3 and the mill first appears on the third poll, the loop exits at
    /// about 0.6 s. BaseBuildingObject has to be a TownHallObject for the cast to give a value.
    /// </summary>
    private IEnumerator IEWaitWheatAndFreeWorker()
    {
        BaseInObject millObject = null;
        while ((LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject as TownHallObject).CountWorkers < 1 ||
               LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Wheat, LocalSingletonBehaviour<GameResourceManager>.I.Resources) < 1 ||
               millObject == null)
        {
            yield return new WaitForSeconds(0.2f);
            List<BaseInObject> list = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<MillObject>();
            if (list.Count > 0)
                millObject = list[0];
        }
        // Locks the world again and opens only the found mill, so the next selection can only be
        // the mill.
        foreach (BaseInObject @object in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(@object);
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(millObject);
        MoveArrow(millObject.transform.position, ArrowSide.RightBot, 45f, 15f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_6"), new Vector2(0.46f, 0.525f), new Vector2(0.46f, 0.525f), 0f, null, false, 1f);
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnMillSelected;
    }

    /// <summary>
    /// Accepts any selected object, blocks it, and waits for the action panel to refresh.
    /// </summary>
    private void OnMillSelected(ISelectableObject mill)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnMillSelected;
        HideLastArrow();
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(mill as BaseInObject);
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayMillSelected;
    }

    /// <summary>
    /// One-shot. It removes itself before starting the coroutine.
    /// </summary>
    private void DelayMillSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayMillSelected;
        StartCoroutine(IEMillSelected());
    }

    /// <summary>
    /// Blocks the first MillObject and VoidHighlightChecker. It then points at the work button
    /// using the same x-follow, y = 150 placement.
    /// </summary>
    private IEnumerator IEMillSelected()
    {
        yield return new WaitForSeconds(0.01f);
        BaseInObject mill = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<MillObject>().First();
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(mill);
        GamePlayBlockItemUI item1 = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton).First();
        RectTransform arrowUI1 = GetFreeArrowUI();
        arrowUI1.position = item1.GetComponent<RectTransform>().position;
        Vector3 finalPosition = new Vector3(arrowUI1.anchoredPosition.x, 150f);
        MoveArrowUI(arrowUI1, finalPosition, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_7"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0f, null, false, 1f);
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnWorkMillActionClicked;
    }

    /// <summary>
    /// Only removes the guides. Unlike OnBuildMillActionClicked it lifts no blocks, so the locks
    /// set earlier stay in place.
    /// </summary>
    private void OnWorkMillActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkMillActionClicked;

        HideArrows();
        HideAllHints();
        StartCoroutine(IEWaitFlourAndFreeWorker());
    }

    /// <summary>
    /// Checks every frame, with yield return null, until there is at least one worker and at least
    /// one Flour. It then unblocks only the first TradingPostObject.
    /// </summary>
    private IEnumerator IEWaitFlourAndFreeWorker()
    {
        while ((LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject as TownHallObject).CountWorkers < 1 ||
               LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Flour, LocalSingletonBehaviour<GameResourceManager>.I.Resources) < 1)
            yield return null;
        BaseInObject tradingObject = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<TradingPostObject>().First();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(tradingObject);
        MoveArrow(tradingObject.transform.position, ArrowSide.LeftBot, 45f, 15f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_8"), new Vector2(0.55f, 0.57f), new Vector2(0.55f, 0.57f), 0f, null, false, 1f);
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnTradingPostSelected;
    }

    /// <summary>
    /// Accepts any selected object, blocks it, and waits for the action panel to refresh.
    /// </summary>
    private void OnTradingPostSelected(ISelectableObject tradingPost)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected;
        HideLastArrow();
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(tradingPost as BaseInObject);
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayTradingPostSelected;
    }

    /// <summary>
    /// One-shot. It removes itself before starting the coroutine.
    /// </summary>
    private void DelayTradingPostSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayTradingPostSelected;
        StartCoroutine(IETradingPostSelected());
    }

    /// <summary>
    /// Unlike the other selection coroutines, this one neither blocks VoidHighlightChecker nor
    /// looks up the target object again. It only points at the work button.
    /// </summary>
    private IEnumerator IETradingPostSelected()
    {
        yield return new WaitForSeconds(0.01f);
        GamePlayBlockItemUI item1 = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton).First();
        RectTransform arrowUI1 = GetFreeArrowUI();
        arrowUI1.position = item1.GetComponent<RectTransform>().position;
        Vector3 finalPosition = new Vector3(arrowUI1.anchoredPosition.x, 150f);
        MoveArrowUI(arrowUI1, finalPosition, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_8_1"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0f, null, false, 1f);
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnSellActionClicked;
    }

    /// <summary>
    /// Removes itself, clears the guides, and starts the coroutine that waits for the sell panel.
    /// </summary>
    private void OnSellActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnSellActionClicked;
        HideArrows();
        HideAllHints();
        StartCoroutine(IEPanelSellOpen());
    }

    /// <summary>
    /// WaitForSecondsRealtime counts unscaled time, so the 0.2 s still passes when Time.timeScale
    /// is zero. Every PanelSellButton is blocked and stored for OnPanelSold.
    /// </summary>
    private IEnumerator IEPanelSellOpen()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        List<GamePlayBlockItemUI> uiList = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellButton);
        foreach (GamePlayBlockItemUI ui in uiList)
            ui.Blocked = true;
        blockedSellUI.AddRange(uiList);
        Vector2 desiredPosition = new Vector2(0f, -1000f);
        // The filter string is built from desiredPosition and becomes "desired_position:0;-1000".
        // Only the button that matches it is unblocked.
        GamePlayBlockItemUI soldAllButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellItemSoldAllButton, $"desired_position:{desiredPosition.x};{desiredPosition.y}").First();
        soldAllButton.Blocked = false;
        RectTransform arrowUI = GetFreeArrowUI();
        arrowUI.position = soldAllButton.GetComponent<RectTransform>().position;
        // The arrow target is its anchoredPosition shifted 50 down and 50 left, so (200, 80)
        // becomes (150, 30).
        MoveArrowUI(arrowUI, arrowUI.anchoredPosition - Vector2.up * 50f - Vector2.right * 50f, new Vector3(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.Bot, 75f, 35f);
        // Read after MoveArrowUI returns, so the offset depends on where that call left the arrow.
        // An anchored y of 80 gives -140.
        float hintOffsetY = arrowUI.anchoredPosition.y - 220f;
        ShowHint(true, LocalizationManager.GetLocalizedString("hint_2_9"), new Vector2(0.475f, 0.5f), new Vector2(0.475f, 0.5f), hintOffsetY, null, false, 1f);
        // The event name matches the OnItemSell handler below, which stops observing it.
        StartObserveEvent("OnItemSell");
    }

    /// <summary>
    /// Stops observing at once, so only the first sale is handled here. Only the PanelSellOk button
    /// is then unblocked. It requires a "PanelSell" window that has a PanelSell component.
    /// </summary>
    private void OnItemSell(Notification notification)
    {
        StopObserveEvent("OnItemSell");
        HideAllHints();
        HideArrows();
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellOkButton).First().Blocked = false;
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>().OnSold += OnPanelSold;
    }

    /// <summary>
    /// Removes itself and lifts every block, including the sell buttons stored in blockedSellUI. It
    /// then starts waiting for enough coins.
    /// </summary>
    private void OnPanelSold(List<Resource> resource)
    {
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>().OnSold -= OnPanelSold;
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllUI();
        if (blockedSellUI != null)
            blockedSellUI.ForEach(x => x.Blocked = false);
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects().ForEach(x => LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(x));
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI().ForEach(x => x.Blocked = false);
        StartCoroutine(IEWaitCoins());
    }

    /// <summary>
    /// Reads the upgrade cost once, before the loop: the Coin count in NeedResources of the first
    /// UpgradeBuildingAction on the first WheatFieldObject. If NeedResources lists 50 coins, the
    /// loop runs each frame until there is at least one worker and at least 50 coins. First with a
    /// predicate throws if the field has no upgrade action.
    /// </summary>
    private IEnumerator IEWaitCoins()
    {
        BaseInObject wheatFieldObject = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<WheatFieldObject>().First();
        int upgradeCost = LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Coin, ((wheatFieldObject as BuildingObject).ObjectActions.First(x => x is UpgradeBuildingAction) as UpgradeBuildingAction).NeedResources);
        while ((LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject as TownHallObject).CountWorkers < 1 ||
               LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Coin, LocalSingletonBehaviour<GameResourceManager>.I.Resources) < upgradeCost)
            yield return null;
        // Locks every object and sets every UI item to Blocked before opening the wheat field.
        // This reverses the free play that OnPanelSold allowed.
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects().ForEach(x => LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(x));
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI().ForEach(x => x.Blocked = true);
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(wheatFieldObject);
        MoveArrow(wheatFieldObject.transform.position, ArrowSide.LeftBot, 45f, 15f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_10"), new Vector2(0.45f, 0.3f), new Vector2(0.45f, 0.3f), 0f, null, false, 1f);
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnWheatFieldSelected;
    }

    /// <summary>
    /// Unlike the earlier selection handlers, this one does not block the selected object.
    /// IEWheatFieldSelected blocks the first field instead.
    /// </summary>
    private void OnWheatFieldSelected(ISelectableObject wheat)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnWheatFieldSelected;
        HideLastArrow();
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayWheatFieldSelected;
    }

    /// <summary>
    /// One-shot. It removes itself before starting the coroutine.
    /// </summary>
    private void DelayWheatFieldSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayWheatFieldSelected;
        StartCoroutine(IEWheatFieldSelected());
    }

    /// <summary>
    /// All PanelActionButton items are blocked first, and only then is the upgrade button
    /// unblocked. Reversing the order would leave the upgrade button blocked if it is also one of
    /// those items.
    /// </summary>
    private IEnumerator IEWheatFieldSelected()
    {
        yield return new WaitForSeconds(0.01f);
        BaseInObject wheatField = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<WheatFieldObject>().First();
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(wheatField);

        foreach (GamePlayBlockItemUI ui in LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionButton))
            ui.Blocked = true;
        GamePlayBlockItemUI item1 = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionUpgradeButton).First();
        item1.Blocked = false;
        RectTransform arrowUI1 = GetFreeArrowUI();
        arrowUI1.position = item1.GetComponent<RectTransform>().position;
        Vector3 finalPosition = new Vector3(arrowUI1.anchoredPosition.x, 150f);
        MoveArrowUI(arrowUI1, finalPosition, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_11"), new Vector2(0.65f, 0.34f), new Vector2(0.65f, 0.34f), 0f, null, false, 1f);
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnWheatFieldUpgradeActionClicked;
    }

    /// <summary>
    /// Removes itself, clears the guides, and after 0.1 s shows the closing hint.
    /// </summary>
    private void OnWheatFieldUpgradeActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWheatFieldUpgradeActionClicked;
        HideArrows();
        HideAllHints();
        StartCoroutine(IEShowFinalHint());
    }

    private IEnumerator IEShowFinalHint()
    {
        yield return new WaitForSeconds(0.1f);
        ShowFinalHint();
    }

    /// <summary>
    /// Places the arrow 15 units left of the level panel's world position. It passes the arrow's
    /// own anchoredPosition as the target, so the arrow stays at that point.
    /// </summary>
    private void ShowFinalHint()
    {
        GamePlayBlockItemUI levelUI = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelLevelState).First();
        RectTransform arrowUI = GetFreeArrowUI();
        arrowUI.position = levelUI.GetComponent<RectTransform>().position + Vector3.left * 15f;
        MoveArrowUI(arrowUI, arrowUI.anchoredPosition, new Vector3(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.Bot, 195f, 35f);
        // The last argument is 3f, and IEWaitFinalHint also waits 3 s before StopTutorial runs.
        ShowHint(true, LocalizationManager.GetLocalizedString("hint_2_12"), new Vector2(0.65f, 1f), new Vector2(0.65f, 1f), -430f, null, true, 3f);
        StartCoroutine(IEWaitFinalHint());
    }

    private IEnumerator IEWaitFinalHint()
    {
        yield return new WaitForSeconds(3f);
        StopTutorial();
    }

    /// <summary>
    /// Detaches every handler the chain subscribes. Removing a delegate that is not attached has no
    /// effect in C#, so this can run at any stage. The OnSold line requires the "PanelSell" window
    /// to exist.
    /// </summary>
    protected override void RemoveAllCallbacks()
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTownHallSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTownHallSelected1;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnHireWorkerActionClicked;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnBuildingPlaceSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayBuildingPlaceSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnBuildMillActionClicked;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnMillSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayMillSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkMillActionClicked;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayTradingPostSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnSellActionClicked;
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>().OnSold -= OnPanelSold;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnWheatFieldSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayWheatFieldSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWheatFieldUpgradeActionClicked;
    }
}
