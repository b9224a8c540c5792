using System;
using System.Collections.Generic;
using System.Linq;
using RENDATIA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sell window of the trading post. It lists the player's raw resources, each with a button
/// that puts one unit into the sale and one that puts all of them; the sale's slots (one kind of
/// resource each, at most the post's cells, and at most its capacity in units), whose click gives
/// the units back; the coins the sale brings; OK and close.
/// </summary>
public class PanelSell : MonoBehaviour
{
    /// <summary>
    /// Raised with the resources to sell when the sale is confirmed.
    /// </summary>
    public event Action<List<Resource>> OnSold;

    /// <summary>
    /// Raised when the panel is closed without selling.
    /// </summary>
    public event Action OnAbort;

    /// <summary>
    /// The button template of the items and the slots: a GamePlayBlockItemUI with an Image for
    /// the resource's icon and a TextMeshProUGUI child for its units.
    /// </summary>
    [SerializeField] private GameObject buttonPrefab;
    [SerializeField] private Transform itemsRoot;
    [SerializeField] private Transform slotsRoot;
    [SerializeField] private TextMeshProUGUI soldSumText;

    /// <summary>
    /// The units in the sale out of the capacity, e.g. "4/10".
    /// </summary>
    [SerializeField] private TextMeshProUGUI loadText;
    [SerializeField] private float buttonSpacing = 110f;

    /// <summary>
    /// The units of each resource that are not in the sale.
    /// </summary>
    private readonly List<Resource> resources = new List<Resource>();

    /// <summary>
    /// The sale: one entry per slot, in slot order.
    /// </summary>
    private readonly List<Resource> sale = new List<Resource>();

    private readonly List<(GameObject button, Resource resource)> items = new List<(GameObject button, Resource resource)>();
    private readonly List<GameObject> slots = new List<GameObject>();
    private readonly List<GameObject> buttons = new List<GameObject>();
    private int cells;
    private int capacity;

    /// <summary>
    /// Fills the panel with the resources that can be sold, in the given number of cells, each
    /// holding up to capacity units.
    /// </summary>
    public void Init(List<Resource> resources, int cells, int capacity)
    {
        this.resources.Clear();
        this.resources.AddRange(resources.Where(x => x.Count > 0));
        sale.Clear();
        this.cells = cells;
        this.capacity = capacity;

        ClearButtons();
        for (int i = 0; i < this.resources.Count; i++)
        {
            Resource resource = this.resources[i];
            GameObject sellButton = AddButton(itemsRoot, $"Sell_{resource.Type}", GamePlayBlockItemUITypes.PanelSellButton, i, 0f, () => MoveToSale(resource, 1));
            items.Add((sellButton, resource));
            AddButton(itemsRoot, $"SellAll_{resource.Type}", GamePlayBlockItemUITypes.PanelSellItemSoldAllButton, i, -60f, () => MoveToSale(resource, resource.Count))
                .GetComponentInChildren<TextMeshProUGUI>(true).text = "All";
        }
        for (int i = 0; i < cells; i++)
        {
            int index = i;
            slots.Add(AddButton(slotsRoot, $"Slot_{i}", GamePlayBlockItemUITypes.PanelSellSlotButton, i, 0f, () => ReturnSlot(index)));
        }
        UpdateView();
    }

    /// <summary>
    /// Confirms the sale: the window closes and OnSold gets the resources in the slots.
    /// </summary>
    public void Ok()
    {
        List<Resource> sold = ObjectCopier.Clone(sale);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "PanelSell", false, false);
        OnSold?.Invoke(sold);
    }

    /// <summary>
    /// Closes the window without selling.
    /// </summary>
    public void Close()
    {
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "PanelSell", false, false);
        OnAbort?.Invoke();
    }

    /// <summary>
    /// Puts up to the given units of the resource into its slot (a free slot when the sale does
    /// not hold it yet). Units past the capacity stay out; a move with no free slot, no room or
    /// no units left is refused.
    /// </summary>
    private void MoveToSale(Resource resource, int units)
    {
        Resource slot = sale.Find(x => x.Type == resource.Type);
        units = Mathf.Min(units, resource.Count, capacity - sale.Sum(x => x.Count));
        if (units <= 0 || (slot == null && sale.Count >= cells))
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_capacity");
            return;
        }

        resource.Count -= units;
        if (slot == null)
        {
            sale.Add(new Resource(resource.Type, units));
        }
        else
        {
            slot.Count += units;
        }
        UpdateView();
        NotificationCenter.DefaultCenter().PostNotification(this, "OnItemSell");
    }

    /// <summary>
    /// Gives the units of the slot back to their resource; the later slots move up.
    /// </summary>
    private void ReturnSlot(int index)
    {
        if (index >= sale.Count)
        {
            return;
        }
        resources.Find(x => x.Type == sale[index].Type).Count += sale[index].Count;
        sale.RemoveAt(index);
        UpdateView();
    }

    private GameObject AddButton(Transform parent, string buttonName, GamePlayBlockItemUITypes type, int index, float y, Action onClick)
    {
        GameObject button = Instantiate(buttonPrefab, parent);
        button.name = buttonName;
        button.transform.localPosition = new Vector3(index * buttonSpacing, y, 0f);
        GamePlayBlockItemUI item = button.GetComponent<GamePlayBlockItemUI>();
        item.Types.Clear();
        item.Types.Add(type);
        item.OnClick += onClick;
        buttons.Add(button);
        return button;
    }

    /// <summary>
    /// The old buttons go at once, so GamePlayBlockController never hands out a button of an
    /// earlier sale.
    /// </summary>
    private void ClearButtons()
    {
        for (int i = buttons.Count - 1; i >= 0; i--)
        {
            DestroyImmediate(buttons[i]);
        }
        buttons.Clear();
        items.Clear();
        slots.Clear();
    }

    private void UpdateView()
    {
        foreach ((GameObject button, Resource resource) in items)
        {
            button.GetComponent<Image>().sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(resource.Type.ToString());
            button.GetComponentInChildren<TextMeshProUGUI>(true).text = $"{resource.Type} {resource.Count}";
        }
        for (int i = 0; i < slots.Count; i++)
        {
            bool filled = i < sale.Count;
            slots[i].GetComponent<Image>().sprite = filled ? GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(sale[i].Type.ToString()) : null;
            slots[i].GetComponentInChildren<TextMeshProUGUI>(true).text = filled ? $"{sale[i].Type} {sale[i].Count}" : string.Empty;
        }
        soldSumText.text = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResources(sale).ToString();
        loadText.text = $"{sale.Sum(x => x.Count)}/{capacity}";
    }
}
