using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The trading post's sell window in the scene, as the Unity scene holds it.
/// </summary>
public partial class LevelScene
{
    /// <summary>
    /// The window "PanelSell" on the canvas: the row of items (sell one, sell all under it), the
    /// row of slots, the sum, the load, OK and close; registered with the window manager, which
    /// keeps it closed until the trading post opens it.
    /// </summary>
    private void BuildSellWindow()
    {
        var window = Child(canvas, "PanelSell");
        window.AddComponent<RectTransform>();
        var panel = window.AddComponent<PanelSell>();

        var button = Child(prefabs, "SellButton");
        button.AddComponent<RectTransform>();
        button.AddComponent<Image>();
        Wire(button.AddComponent<GamePlayBlockItemUI>());
        Text(button, "Count");
        Set(panel, "buttonPrefab", button);

        var items = Child(window, "Items");
        items.AddComponent<RectTransform>();
        items.transform.localPosition = new Vector3(-200f, 150f, 0f);
        Set(panel, "itemsRoot", items.transform);
        var slots = Child(window, "Slots");
        slots.AddComponent<RectTransform>();
        slots.transform.localPosition = new Vector3(-200f, -20f, 0f);
        Set(panel, "slotsRoot", slots.transform);

        TextMeshProUGUI sum = Text(window, "SoldSum", GamePlayBlockItemUITypes.PanelSellSoldSum);
        sum.transform.localPosition = new Vector3(0f, -100f, 0f);
        Set(panel, "soldSumText", sum);
        TextMeshProUGUI load = Text(window, "Load");
        load.transform.localPosition = new Vector3(150f, -100f, 0f);
        Set(panel, "loadText", load);

        var ok = Add<GamePlayBlockItemUI>(window, "Ok");
        ok.gameObject.AddComponent<RectTransform>();
        ok.transform.localPosition = new Vector3(0f, -180f, 0f);
        Types(ok, GamePlayBlockItemUITypes.PanelSellOkButton);
        Wire(ok);
        ok.OnClick += panel.Ok;
        var close = Add<GamePlayBlockItemUI>(window, "Close");
        close.gameObject.AddComponent<RectTransform>();
        close.transform.localPosition = new Vector3(250f, 220f, 0f);
        Wire(close);
        close.OnClick += panel.Close;

        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.RegisterWindow(window);
    }
}
