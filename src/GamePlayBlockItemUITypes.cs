/// <summary>
/// Kinds of UI control that a GamePlayBlockItemUI can list in its Types, so one lock rule can cover
/// every control of a kind.
/// </summary>
public enum GamePlayBlockItemUITypes
{
    CountWorkersText,
    PanelActionBackButton,
    PanelActionButton,
    PanelActionRebuildButton,
    PanelActionUpgradeButton,
    PanelActionWorkButton,
    PanelCapacity,
    PanelLevelState,
    PanelResourceCoins,
    PanelSellButton,
    PanelSellItemSoldAllButton,
    PanelSellOkButton,
    PanelSellSlotButton,
    PanelSellSoldSum,
    VoidHighlightChecker
}
