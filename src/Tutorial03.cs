/*
 * Runs a scripted tutorial that leads the player through three objects in turn: a dry bush, then a
 * chest, then a clover field. Each step unblocks one object, points an arrow and a hint at it, and
 * attaches a handler to a game event. Each handler detaches itself and sets up the next step, so
 * the handlers form a chain. After an object is selected, the code waits for the action panel to
 * update, then runs a short coroutine that points at a panel button. The chain ends when an action
 * is clicked after the rebuild step, and RemoveAllCallbacks detaches any handler that is still
 * attached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial03 : BaseTutorial
{

    public override void Launch()
    {
        base.Launch();

        // Every object is blocked first, so the player can only use what a later step unblocks.
        foreach (BaseInObject obj in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(obj);
        }

        Vector2 desiredPosition = new Vector2(-200, 50);
        // The filter string is built from the vector, so (-200, 50) gives
        // "desired_position:-200;50". Only the first match is used.
        BaseInObject dryBush = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<ObstacleDryBushObject>($"desired_position:{desiredPosition.x};{desiredPosition.y}")[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(dryBush);

        // The arrow targets the bush's world position, unlike the panel arrows later, which are
        // placed in UI space.
        MoveArrow(dryBush.transform.position, ArrowSide.RightBot, 30, 15);
        // The key is built by concatenation, so "hint_3_" + 1 gives "hint_3_1". Later steps use
        // keys 2 through 7.
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_3_" + 1), new Vector2(0.5f, 0.43f), new Vector2(0.5f, 0.43f), 0, null, false);

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnDryBushSelected;
    }

    private void OnDryBushSelected(ISelectableObject dryBush)
    {
        // OnObjectSelected is raised for any selectable object. Other objects are ignored, and
        // this handler stays attached until a dry bush is chosen.
        if(dryBush != null && dryBush is ObstacleDryBushObject)
        {
            // The handler detaches before doing anything else, so a second selection cannot run
            // this step again.
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnDryBushSelected;
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker, "");
            HideArrows();
            HideHint(false);
            // Once selected, the bush is blocked again, the same state it had at launch.
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(dryBush as BaseInObject);

            // The button lookup has to wait until the action panel has updated its items for the
            // new selection.
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnDryBushSelected;
        }
    }

    private void DelayOnDryBushSelected()
    {
        // The handler is one-shot: later panel updates must not start another coroutine.
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnDryBushSelected;
        StartCoroutine(IEDelayOnDryBushSelected());
    }

    private IEnumerator IEDelayOnDryBushSelected()
    {
        // Yielding lets the button lookup and arrow placement run after the update callback has
        // returned, at least 0.01 seconds later.
        yield return new WaitForSeconds(0.01f);

        GamePlayBlockItemUI workUI = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, "")[0];

        RectTransform arrow = GetFreeArrowUI();
        // The arrow first takes the button's world position. This lets its anchoredPosition.x be
        // read in the arrow's own parent space.
        arrow.position = workUI.GetComponent<RectTransform>().position;
        // The target keeps the x taken from the button and sets y to 150, so the arrow stays in
        // line with that button.
        Vector3 finalPosition = new Vector3(arrow.anchoredPosition.x, 150);
        MoveArrowUI(arrow, finalPosition, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, 75, 35);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_3_" + 2), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0, null, false);

        // The next step is triggered when the overseer adds the bush to its order, not by a button
        // click.
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnDryBushAddedInOrder;
    }

    private void OnDryBushAddedInOrder(BaseInObject dryBush)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnDryBushAddedInOrder;

        // Queuing the bush only clears the guidance. The next object is not shown until the bush
        // is destroyed.
        HideArrows();
        HideAllHints();

        // The chest stays blocked until the GameManager reports that an object was destroyed. The
        // object passed in is not checked.
        LocalSingletonBehaviour<GameManager>.I.OnObjectSuccessDestroy += OnDryBushDestryed;
    }

    private void OnDryBushDestryed(BaseInObject dryBush)
    {
        LocalSingletonBehaviour<GameManager>.I.OnObjectSuccessDestroy -= OnDryBushDestryed;

        // An empty filter string is used, and the first chest returned is the one unblocked.
        BaseInObject chest = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<ObstacleChestObject>("")[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(chest);

        MoveArrow(chest.transform.position, ArrowSide.RightTop, 35, 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_3_" + 3), new Vector2(0.33f, 0.5f), new Vector2(0.33f, 0.5f), 0, null, false);

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnChestSelected;
    }

    private void OnChestSelected(ISelectableObject chest)
    {
        // The same type check as for the bush applies: only selecting a chest moves this step
        // forward.
        if (chest != null && chest is ObstacleChestObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnChestSelected;
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker, "");
            HideArrows();
            HideHint(false);
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(chest as BaseInObject);

            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnChestSelected;
        }
    }

    private void DelayOnChestSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnChestSelected;
        StartCoroutine(IEDelayOnChestSelected());
    }

    private IEnumerator IEDelayOnChestSelected()
    {
        yield return new WaitForSeconds(0.01f);

        GamePlayBlockItemUI workUI = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, "")[0];

        RectTransform arrow = GetFreeArrowUI();
        arrow.position = workUI.GetComponent<RectTransform>().position;
        Vector3 finalPosition = new Vector3(arrow.anchoredPosition.x, 150);
        MoveArrowUI(arrow, finalPosition, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, 75, 35);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_3_" + 4), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0, null, false);

        // Two handlers are attached together here, and either event may arrive first.
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnChestAddedInOrder;
        // Arriving home is what moves the tutorial on; being queued only hides the guide.
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent += OnChestArrivedHome;
    }

    private void OnChestAddedInOrder(BaseInObject chest)
    {
        // OnChestAddedInOrder hides the arrow and hints but attaches nothing new, so the chain
        // still waits for OnChestArrivedHome.
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnChestAddedInOrder;

        HideArrows();
        HideAllHints();
    }

    private void OnChestArrivedHome(BaseInObject chest)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= OnChestArrivedHome;
        // Arriving home first ends the chest step, so a later queuing must not hide this guide.
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnChestAddedInOrder;

        Vector2 desiredPosition = new Vector2(-250, -230);
        // With (-250, -230), the filter reads "desired_position:-250;-230". The first clover field
        // found is unblocked.
        BaseInObject cloverField = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<CloverFieldObject>($"desired_position:{desiredPosition.x};{desiredPosition.y}")[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(cloverField);

        MoveArrow(cloverField.transform.position, ArrowSide.RightTop, 45, 15);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_3_" + 5), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), 0, null, false);

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnCloverFieldSelected;
    }

    private void OnCloverFieldSelected(ISelectableObject cloverField)
    {
        if (cloverField != null && cloverField is CloverFieldObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCloverFieldSelected;
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker, "");
            HideArrows();
            HideHint(false);
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(cloverField as BaseInObject);

            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnCloverFieldSelected;
        }
    }

    private void DelayOnCloverFieldSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnCloverFieldSelected;
        StartCoroutine(IEDelayOnCloverFieldSelected());
    }

    private IEnumerator IEDelayOnCloverFieldSelected()
    {
        yield return new WaitForSeconds(0.01f);

        // The work button is blocked here, so the arrow and hint lead to the rebuild button
        // instead.
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, "")[0].Blocked = true;

        // The arrow is placed the same way as the work-button arrows, but it is anchored on the
        // rebuild button.
        GamePlayBlockItemUI rebuildUI = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionRebuildButton, "")[0];

        RectTransform arrow = GetFreeArrowUI();
        arrow.position = rebuildUI.GetComponent<RectTransform>().position;
        Vector3 finalPosition = new Vector3(arrow.anchoredPosition.x, 150);
        MoveArrowUI(arrow, finalPosition, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, 75, 35);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_3_" + 6), new Vector2(0.75f, 0.34f), new Vector2(0.75f, 0.34f), 0, null, false);

        // OnActionClicked is raised for every action. This handler does not check which action was
        // clicked, so any click moves the step on.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnRebuildActionClicked;
    }

    private void OnRebuildActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnRebuildActionClicked;
        // Only the newest arrow is hidden. The hint shown for the rebuild step is not hidden here.
        HideLastArrow();

        // Clicking rebuild changes the panel's items, so the next arrow waits for that update as
        // well.
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayRebuildActionClicked;
    }

    private void DelayRebuildActionClicked()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayRebuildActionClicked;
        StartCoroutine(IEDelayRebuildActionClicked());
    }

    private IEnumerator IEDelayRebuildActionClicked()
    {
        yield return new WaitForSeconds(0.01f);

        // The back button is blocked so the player cannot leave the rebuilt panel before
        // finishing.
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionBackButton, "")[0].Blocked = true;

        GamePlayBlockItemUI workUI = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, "")[0];

        RectTransform arrow = GetFreeArrowUI();
        arrow.position = workUI.GetComponent<RectTransform>().position;
        Vector3 finalPosition = new Vector3(arrow.anchoredPosition.x, 150);
        MoveArrowUI(arrow, finalPosition, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, 75, 35);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_3_" + 7), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0, null, false);

        // The next action click of any kind ends the tutorial.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnBuildActionClicked;
    }

    private void OnBuildActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnBuildActionClicked;
        StopTutorial();
    }

    /// <summary>
    /// Every handler this class can attach is listed here, grouped by step. This covers a tutorial
    /// that stops partway through. For ordinary C# events, removing a handler that is not attached
    /// does nothing, so listing handlers that were already removed is harmless.
    /// </summary>
    protected override void RemoveAllCallbacks()
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnDryBushSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnDryBushSelected;
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnDryBushAddedInOrder;
        LocalSingletonBehaviour<GameManager>.I.OnObjectSuccessDestroy -= OnDryBushDestryed;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnChestSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnChestSelected;
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnChestAddedInOrder;
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= OnChestArrivedHome;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCloverFieldSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnCloverFieldSelected;

        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnRebuildActionClicked;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayRebuildActionClicked;

        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnBuildActionClicked;
    }

}
