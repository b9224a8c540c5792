/*
 * Drives a scripted tutorial as a chain of event handlers. Each step unblocks one object or
 * button, points an arrow and a localized hint at it, and subscribes the handler for the next
 * step; each handler unsubscribes itself once it fires. The player selects a wheat field and
 * clicks an action, reads a capacity notice, then selects and upgrades the town hall. Next the
 * player selects and upgrades the trading post, selects it again, clicks an action and sells an
 * item, which stops the tutorial. Steps can only run in this order, because each handler is
 * subscribed by the one before it.
 */
using System.Collections;
using UnityEngine;

public class Tutorial04 : BaseTutorial
{
    public override void Launch()
    {
        base.Launch();

        // Blocks every object first, so the wheat field unblocked just below is the only object
        // left unblocked.
        foreach (BaseInObject o in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(o);
        }

        // Takes the first wheat field returned; an empty result makes this index throw before the
        // selection handler is subscribed.
        var wheat = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<WheatFieldObject>()[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(wheat);
        MoveArrow(wheat.transform.position, ArrowSide.LeftBot);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_1"), new Vector2(0.5f, 0.615f), new Vector2(0.5f, 0.615f));
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnWheatSelected1;
    }

    void OnWheatSelected1(ISelectableObject wheat)
    {
        // OnObjectSelected can report any object or null. Only a WheatFieldObject advances the
        // step; any other selection leaves the handler attached.
        if (wheat != null && wheat is WheatFieldObject) {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnWheatSelected1;
            // From here on, both the VoidHighlightChecker UI and the wheat field itself are
            // blocked, and progress continues through the action panel instead.
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            HideArrows();
            HideHint();
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(wheat as BaseInObject);
            // The next step looks up a button inside the action panel, so it waits until that
            // panel reports its items updated.
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnWheatSelected;
        }
     
    }

    void DelayOnWheatSelected()
    {
        // Unsubscribes itself first, so only the first items update starts the coroutine; without
        // this, every later refresh would start another one.
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnWheatSelected;
        StartCoroutine(IEDelayOnWheatSelected());
    }

    IEnumerator IEDelayOnWheatSelected()
    {
        // Waits 0.01 scaled seconds after the update before reading button positions.
        yield return new WaitForSeconds(.01f);
        
        // Takes the first work button; if none is registered, this throws and the later steps are
        // never subscribed.
        var workButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
        var arrow1 = GetFreeArrowUI();
        // Assigning the world position and then reading anchoredPosition.x gives the button's x in
        // the arrow's anchored space. The arrow's y is then fixed at 150, so a button at anchored
        // x 320 gives a target of (320, 150).
        arrow1.position = workButton.GetComponent<RectTransform>().position;
        var desiredPos = new Vector3(arrow1.anchoredPosition.x, 150);
        MoveArrowUI(arrow1, desiredPos, new Vector3(.5f, 0f), new Vector2(.5f, 0f), ArrowSide.Top);
        
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_2"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f));
        
        // Two separate continuations start here. A click on any action only hides this step's
        // arrow and hint, while the NoResourcePlace notification, handled by the method of that
        // name, starts the capacity step.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnWorkWheatActionClicked;
        
        StartObserveEvent("NoResourcePlace");
    }

    void OnWorkWheatActionClicked(BaseObjectAction action, BaseInObject obj)
    {
        // Any action click counts here; the action and object arguments are not checked.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkWheatActionClicked;
        HideArrows();
        HideAllHints();
    }

    void NoResourcePlace(Notification notification)
    {
        // Stops observing first, so a repeated notification cannot start this step a second time.
        StopObserveEvent("NoResourcePlace");
        
        var capacity = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelCapacity)[0];
        var arrow1 = GetFreeArrowUI();
        arrow1.position = capacity.GetComponent<RectTransform>().position;
        // As with the action buttons, x comes from the target's position, but here y is fixed at
        // 60 and (0.5, 1) is passed where the action-button arrows pass (0.5, 0).
        var desiredPos1 = new Vector3(arrow1.anchoredPosition.x, 60);
        MoveArrowUI(arrow1, desiredPos1, new Vector3(.5f, 1f), new Vector2(.5f, 1f), ArrowSide.Bot, 100f, 35f);

        Transform sender = notification.sender.transform;
        // The world arrow points 80 units above the notification's sender; a sender at (10, 5, 0)
        // gives (10, 85, 0).
        MoveArrow(sender.position + Vector3.up * 80, ArrowSide.Left);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_3"), new Vector2(0.38f, 1f), new Vector2(0.38f, 1f), -145f, null, true, 7f);
        
        // The town hall step starts after either a click or a timeout, not after a game event.
        StartCoroutine(WaitClickOrTime());
    }

    IEnumerator WaitClickOrTime()
    {
        // Seven seconds of scaled time, the same 7 as passed to ShowHint just before this
        // coroutine starts.
        float timeDown = 7f;
        // The click test runs before the first yield, so a left click in the same frame as the
        // notification ends the wait at once. Without a click, at 60 frames per second, the
        // timeout takes about 420 frames.
        while (timeDown > 0 && !Input.GetMouseButtonDown(0))
        {
            yield return null;

            timeDown -= Time.deltaTime;
        }

        HideHint();
        HideArrows();
        // A short scaled pause between hiding the capacity hint and showing the town hall step.
        yield return new WaitForSeconds(.1f);
        
        var townHall = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<TownHallObject>()[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(townHall);
        MoveArrow(townHall.transform.position, ArrowSide.RightBot);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_4"), new Vector2(0.55f, 0.64f), new Vector2(0.55f, 0.64f));

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnTownHallSelected;
    }

    void OnTownHallSelected(ISelectableObject townHall)
    {
        // Same type filter as the wheat step: only a TownHallObject advances it.
        if (townHall != null && townHall is TownHallObject) {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTownHallSelected;
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            HideArrows();
            HideHint();
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(townHall as BaseInObject);
            // As with the wheat field, the next step waits for the action panel to refresh before
            // it looks up its buttons.
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnTownHallSelected;
        }
    }
    
    void DelayOnTownHallSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTownHallSelected;
        StartCoroutine(IEDelayOnTownHallSelected());
    }
    
    IEnumerator IEDelayOnTownHallSelected()
    {
        yield return new WaitForSeconds(.01f);
        
        var buttons = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionButton);
        // Blocks every action button, then unblocks only the first upgrade button, so upgrade is
        // the one action left available.
        foreach (var button in buttons)
        {
            button.Blocked = true;
        }
        
        var upgrade = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionUpgradeButton)[0];
        upgrade.Blocked = false;
        var arrow1 = GetFreeArrowUI();
        arrow1.position = upgrade.GetComponent<RectTransform>().position;
        var desiredPos = new Vector3(arrow1.anchoredPosition.x, 150);
        MoveArrowUI(arrow1, desiredPos, new Vector3(.5f, 0f), new Vector2(.5f, 0f), ArrowSide.Top);
        
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_5"), new Vector2(0.65f, 0.34f), new Vector2(0.65f, 0.34f));
        
        // Both handlers are attached together. The click only clears the arrow and hint, while the
        // upgrade-success event is what moves on to the trading post.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnTownHallActionUpgradeClicked;
        LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade += OnTownHallUpgrade;
    }

    void OnTownHallActionUpgradeClicked(BaseObjectAction action, BaseInObject obj)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnTownHallActionUpgradeClicked;
        HideArrows();
        HideAllHints();
    }
    
    void OnTownHallUpgrade(BuildingObjectController townHall)
    {
        // The first successful upgrade reported after subscription advances the step; the building
        // argument is not inspected.
        LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade -= OnTownHallUpgrade;
        
        // Takes the first trading post; an empty result throws here, before the next selection
        // handler is attached.
        var tradingPost = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<TradingPostObject>()[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(tradingPost);
        MoveArrow(tradingPost.transform.position, ArrowSide.RightBot);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_6"), new Vector2(0.46f, 0.41f), new Vector2(0.46f, 0.41f));
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnTradingPostSelected;
    }

    void OnTradingPostSelected(ISelectableObject tradingPost)
    {
        // Only a TradingPostObject advances the step; other selections, including null, are
        // ignored.
        if (tradingPost != null && tradingPost is TradingPostObject) {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected;
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            HideArrows();
            HideHint();
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(tradingPost as BaseInObject);
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnTradingPostSelected;
        }
    }
    
    void DelayOnTradingPostSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTradingPostSelected;
        // Self-removal before starting the coroutine keeps later panel refreshes from repeating
        // this step.
        StartCoroutine(IEDelayOnTradingPostSelected());
    }
    
    IEnumerator IEDelayOnTradingPostSelected()
    {
        yield return new WaitForSeconds(.01f);
        
        var buttons = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionButton);
        // Same button setup as the town hall step: all action buttons are blocked except the first
        // upgrade button.
        foreach (var button in buttons)
        {
            button.Blocked = true;
        }
        
        var upgrade = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionUpgradeButton)[0];
        upgrade.Blocked = false;
        var arrow1 = GetFreeArrowUI();
        arrow1.position = upgrade.GetComponent<RectTransform>().position;
        var desiredPos = new Vector3(arrow1.anchoredPosition.x, 150);
        MoveArrowUI(arrow1, desiredPos, new Vector3(.5f, 0f), new Vector2(.5f, 0f), ArrowSide.Top);
        
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_7"), new Vector2(0.65f, 0.34f), new Vector2(0.65f, 0.34f));
        
        // Unlike the town hall step, the upgrade-success handler is not attached here; it is
        // attached only once the upgrade action is clicked.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnTradingPostUpgradeActionClicked;
    }

    void OnTradingPostUpgradeActionClicked(BaseObjectAction action, BaseInObject obj)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnTradingPostUpgradeActionClicked;
        HideArrows();
        HideAllHints();
        // Subscribed here, so only an upgrade completed after this click advances the tutorial.
        LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade += OnTradingPostUpgraded;
    }
    
    void OnTradingPostUpgraded(BuildingObjectController tradingPost)
    {
        LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade -= OnTradingPostUpgraded;
        // Unblocks the BaseBuildingObject of the building that reported the upgrade, and points
        // the arrow at that same object.
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(tradingPost.BaseBuildingObject);
        MoveArrow(tradingPost.BaseBuildingObject.transform.position, ArrowSide.RightBot);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_8"), new Vector2(0.46f, 0.41f), new Vector2(0.46f, 0.41f));
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnTradingPostSelected2;
    }

    /// <summary>
    /// A separate handler from OnTradingPostSelected, so each selection of the trading post can be
    /// attached and removed on its own.
    /// </summary>
    void OnTradingPostSelected2(ISelectableObject tradingPost)
    {
        if (tradingPost != null && tradingPost is TradingPostObject) {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected2;
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            HideArrows();
            HideHint();
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(tradingPost as BaseInObject);
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnTradingPost2Selected;
        }
    }
    
    void DelayOnTradingPost2Selected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTradingPost2Selected;
        StartCoroutine(IEDelayOnTradingPost2Selected());
    }
    
    IEnumerator IEDelayOnTradingPost2Selected()
    {
        yield return new WaitForSeconds(.01f);
        
        // Uses the work button this time, with the same arrow placement at a fixed y of 150.
        var work = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
        var arrow1 = GetFreeArrowUI();
        arrow1.position = work.GetComponent<RectTransform>().position;
        var desiredPos = new Vector3(arrow1.anchoredPosition.x, 150);
        MoveArrowUI(arrow1, desiredPos, new Vector3(.5f, 0f), new Vector2(.5f, 0f), ArrowSide.Top);
        
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_9"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f));
        
        // The next click on any action opens the sell step.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnSellActionClicked;
    }

    void OnSellActionClicked(BaseObjectAction action, BaseInObject obj)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnSellActionClicked;
        // Hides only the most recent arrow; unlike the other action-click handlers, it leaves the
        // hints as they are.
        HideLastArrow();
        StartCoroutine(IEPanelSellOpen());
    }
    
    IEnumerator IEPanelSellOpen()
    {
        // A realtime wait, so it finishes even while Time.timeScale is zero, unlike the scaled
        // WaitForSeconds delays elsewhere.
        yield return new WaitForSecondsRealtime(.2f);

        var sellButtons = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellButton);
        // Blocks every sell panel button, then unblocks only the first sell-all button.
        foreach (var button in sellButtons)
        {
            button.Blocked = true;
        }
        var sell = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellItemSoldAllButton)[0];
        sell.Blocked = false;
        
        var arrow1 = GetFreeArrowUI();
        arrow1.position = sell.GetComponent<RectTransform>().position;
        // The target is 50 units left of and 50 below the button's anchored point, so (400, 200)
        // becomes (350, 150).
        MoveArrowUI(arrow1, arrow1.anchoredPosition - Vector2.up * 50f - Vector2.right * 50f, new Vector3(.5f, .5f), new Vector2(.5f, .5f), ArrowSide.Bot);
        
        // Reads the arrow's anchoredPosition after MoveArrowUI; a y of 300 gives a hint offset of
        // 80.
        float hintOffsetY = arrow1.anchoredPosition.y - 220;
        
        ShowHint(true, LocalizationManager.GetLocalizedString("hint_4_10"), new Vector2(0.475f, 0.5f), new Vector2(0.475f, 0.5f), hintOffsetY);
        
        // The OnItemSell method below handles this notification and ends the tutorial.
        StartObserveEvent("OnItemSell");
    }

    void OnItemSell(Notification notification)
    {
        StopObserveEvent("OnItemSell");
        
        // Last step of the chain; the tutorial stops once the first item is sold.
        StopTutorial();
    }

    protected override void RemoveAllCallbacks()
    {
        // Detaches every handler this class can attach. Removing a delegate that is not subscribed
        // does nothing, so this is valid at whatever step the tutorial has reached.
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnWheatSelected1;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnWheatSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkWheatActionClicked;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTownHallSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTownHallSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnTownHallActionUpgradeClicked;
        LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade -= OnTownHallUpgrade;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTradingPostSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnTradingPostUpgradeActionClicked;
        LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade -= OnTradingPostUpgraded;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected2;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTradingPost2Selected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnSellActionClicked;
    }
}
