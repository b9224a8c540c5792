/*
 * Runs a short tutorial: it blocks every object except the first market, points an arrow and a
 * hint at that market, and waits for the player to select it. Selecting the market blocks it and
 * waits for the action panel to refresh; after a delay the arrow moves to the work button, and
 * clicking any action stops the tutorial. Each handler unsubscribes itself before the next one is
 * attached.
 */
using System.Collections;
using UnityEngine;

public class Tutorial05 : BaseTutorial
{
    public override void Launch()
    {
        base.Launch();
        
        foreach (BaseInObject o in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(o);
        }

        var market = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<MarketObject>()[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(market);
        MoveArrow(market.transform.position, ArrowSide.RightBot);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_5_1"), new Vector2(0.53f, 0.63f), new Vector2(0.53f, 0.63f));
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnMarketSelected;
    }

    void OnMarketSelected(ISelectableObject market)
    {
        // Other selections, including null, are ignored, and the handler stays attached until a
        // MarketObject is chosen.
        if (market != null && market is MarketObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnMarketSelected;
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            HideArrows();
            HideHint();
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(market as BaseInObject);
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnMarketSelected;
        }
    }

    void DelayOnMarketSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnMarketSelected;
        StartCoroutine(IEDelayOnMarketSelected());
    }

    IEnumerator IEDelayOnMarketSelected()
    {
        // Waits 0.1 scaled seconds after the panel refresh before reading button positions.
        yield return new WaitForSeconds(.1f);
        
        var marketPos = new Vector2(-1000, 0);
        // Looks up the work button with an extra filter string built from marketPos, which here
        // reads desired_position:-1000;0; [0] throws if nothing matches.
        var workButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, $"desired_position:{marketPos.x};{marketPos.y}")[0];
        var arrow1 = GetFreeArrowUI();
        arrow1.position = workButton.GetComponent<RectTransform>().position;
        // Keeps the button's anchored x and fixes the arrow's y at 150.
        var desiredPos = new Vector3(arrow1.anchoredPosition.x, 150);
        MoveArrowUI(arrow1, desiredPos, new Vector3(.5f, 0f), new Vector2(.5f, 0f), ArrowSide.Top);
        
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_5_2"), new Vector2(0.45f, 0.34f), new Vector2(0.45f, 0.34f));
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnWorkMarketActionClicked;
    }

    void OnWorkMarketActionClicked(BaseObjectAction action, BaseInObject obj)
    {
        // Any action click ends the tutorial; the action and object arguments are not checked.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkMarketActionClicked;
        StopTutorial();
    }

    protected override void RemoveAllCallbacks()
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnMarketSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnMarketSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkMarketActionClicked;
    }
}
