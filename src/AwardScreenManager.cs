using TMPro;
using UnityEngine;

/// <summary>
/// The award screen: each award on it shows the icon of its saved level, and the award under the
/// pointer shows its info.
/// </summary>
public class AwardScreenManager : LocalSingletonBehaviour<AwardScreenManager>
{
    /// <summary>
    /// The icon of an award not reached yet (level 0).
    /// </summary>
    public Sprite DisabledAwardSprite;

    /// <summary>
    /// The info box of the hovered award, hidden while no award is hovered.
    /// </summary>
    [SerializeField] private GameObject infoPanel;
    [SerializeField] private TextMeshProUGUI infoText;
    [SerializeField] private Vector3 offsetInfoPanel;

    private void Start()
    {
        foreach (AwardUI award in GetComponentsInChildren<AwardUI>(true))
        {
            award.Init(GlobalSingletonBehaviour<UserData>.I.GetAwardLevel(award.Key));
        }
        Hide();
    }

    /// <summary>
    /// Shows the info of the hovered award: its name, level, progress and next target.
    /// </summary>
    public void Show(AwardUI award)
    {
        int[] targets = AwardTargets.GetTargets(award.Key);
        int level = GlobalSingletonBehaviour<UserData>.I.GetAwardLevel(award.Key);
        int progress = GlobalSingletonBehaviour<UserData>.I.GetAwardProgress(award.Key);
        string next = level < targets.Length ? $"next target {targets[level]}" : "highest level reached";
        infoText.text = $"{award.Key}: level {level} of {targets.Length}, progress {progress}, {next}";
        infoPanel.transform.position = award.transform.position + offsetInfoPanel;
        infoPanel.SetActive(true);
    }

    public void Hide()
    {
        infoPanel.SetActive(false);
    }
}
