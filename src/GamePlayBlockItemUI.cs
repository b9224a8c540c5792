using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A UI control that GamePlayBlockController can lock; it registers itself with the controller
/// while it exists.
/// </summary>
public class GamePlayBlockItemUI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private List<GamePlayBlockItemUITypes> types = new List<GamePlayBlockItemUITypes>();
    [SerializeField] private GameObject blocker;

    private bool blocked;

    /// <summary>
    /// Raised when the control is clicked while it is not locked.
    /// </summary>
    public event Action OnClick;

    /// <summary>
    /// Locks or unlocks the control; the blocker shows while it is locked.
    /// </summary>
    public bool Blocked
    {
        get => blocked;
        set
        {
            blocked = value;
            if (blocker != null)
            {
                blocker.SetActive(value);
            }
        }
    }

    /// <summary>
    /// The kinds of control this item is, which the block rules match.
    /// </summary>
    public List<GamePlayBlockItemUITypes> Types => types;

    /// <summary>
    /// The name that the "name" filter of the block rules matches.
    /// </summary>
    public string Name => gameObject.name;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!Blocked)
        {
            OnClick?.Invoke();
        }
    }

    private void Start()
    {
        LocalSingletonBehaviour<GamePlayBlockController>.I.AddItemUI(this);
    }

    private void OnDestroy()
    {
        // The controller may already be gone during teardown.
        if (LocalSingletonBehaviour<GamePlayBlockController>.Inited)
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.RemoveItemUI(this);
        }
    }
}
