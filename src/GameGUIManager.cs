using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The level's UI: the object-actions panel, the level-state panel and the progress shown for
/// the objects.
/// </summary>
public class GameGUIManager : LocalSingletonBehaviour<GameGUIManager>
{
    /// <summary>
    /// The panel with the actions of the selected object.
    /// </summary>
    public PanelActions PanelActions;

    public PanelLevelState PanelLevelState;

    [SerializeField] private TextMeshProUGUI coinsText;
    /// <summary>
    /// The goods in stock other than coins, for example "Wheat 3, Flour 1".
    /// </summary>
    [SerializeField] private TextMeshProUGUI resourcesText;
    /// <summary>
    /// The stored goods out of the storage capacity, for example "4/20".
    /// </summary>
    [SerializeField] private TextMeshProUGUI capacityText;
    /// <summary>
    /// The progress of the selected object's job, shown with the actions panel.
    /// </summary>
    [SerializeField] private HudBar progressBar;

    private IObjectProgress shownProgress;

    private void OnEnable()
    {
        LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged += OnResourcesChanged;
    }

    private void OnDisable()
    {
        // The game manager may already be gone during teardown.
        if (!LocalSingletonBehaviour<GameManager>.Inited)
        {
            return;
        }

        LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged -= OnResourcesChanged;
    }

    /// <summary>
    /// The job's time runs on without notice, so the bar follows it each frame.
    /// </summary>
    private void Update()
    {
        if (shownProgress != null)
        {
            progressBar.UpdateBar(null, shownProgress.Icon, shownProgress.Time, shownProgress.MaxTime);
        }
    }

    /// <summary>
    /// Shows the actions of the object in the actions panel, with its progress; null hides them.
    /// </summary>
    public void ShowActions(ISelectableObject obj)
    {
        if (obj == null)
        {
            PanelActions.Hide();
        }
        else
        {
            PanelActions.Show(obj);
        }
        ShowProgress(obj as BaseInObject);
    }

    /// <summary>
    /// Refreshes the progress UI of the object. When the selected object's job has ended, its
    /// actions are shown anew too, as the job changes which of them show (a harvested field with
    /// no water left offers buying water).
    /// </summary>
    public void DoObjectProgress(BaseInObject obj)
    {
        if (obj != null && ReferenceEquals(obj, LocalSingletonBehaviour<InteractObjectController>.I.SelectedObject))
        {
            if (obj.TaskProgress == null)
            {
                ShowActions(obj as ISelectableObject);
            }
            else
            {
                ShowProgress(obj);
            }
        }
    }

    /// <summary>
    /// The object's job, or else its idle production when it shows in the panel; the bar hides
    /// when there is neither.
    /// </summary>
    private void ShowProgress(BaseInObject obj)
    {
        shownProgress = null;
        if (obj != null)
        {
            IIdleProductionObject idleProductionObject = obj as IIdleProductionObject;
            if (obj.TaskProgress != null)
            {
                shownProgress = obj.TaskProgress;
            }
            else if (idleProductionObject != null && idleProductionObject.ShowInPanelActions)
            {
                shownProgress = idleProductionObject.IdleProgress;
            }
        }

        progressBar.gameObject.SetActive(shownProgress != null);
        if (shownProgress != null)
        {
            progressBar.UpdateBar(null, shownProgress.Icon, shownProgress.Time, shownProgress.MaxTime);
        }
    }

    private void OnResourcesChanged(List<Resource> resources)
    {
        GameResourceManager resourceManager = LocalSingletonBehaviour<GameResourceManager>.I;
        coinsText.text = resourceManager.GetCountResource(Resource.Types.Coin, resourceManager.Resources).ToString();
        resourcesText.text = string.Join(", ", resourceManager.Resources
            .Where(r => r.Type != Resource.Types.Coin && !r.IsServiceResource() && r.Count > 0)
            .GroupBy(r => r.Type)
            .Select(g => $"{g.Key} {g.Sum(r => r.Count)}"));
        capacityText.text = $"{resourceManager.StoredCount}/{resourceManager.Capacity}";
        PanelActions.UpdateButtonStates();
    }
}
