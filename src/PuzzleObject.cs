/*
 * Collectible puzzle piece placed on a level. It removes itself on enable when the level's puzzle
 * is already taken or when ProjectSettings.isLORVOZA_Collector is false. A click, when
 * PuzzleManager allows collecting on the level, spawns a flying UI piece at the object's position,
 * marks the level's puzzle as taken and destroys the object. A separate runner then animates the
 * piece to the level panel's indicator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class PuzzleObject : BaseInObject
{
    [SerializeField]
    private FlyingPuzzleUI flyingPuzzlePrefab;

    private void OnEnable()
    {
        if (LocalSingletonBehaviour<PuzzleManager>.I.GetPuzzleStatus(LocalSingletonBehaviour<GameManager>.I.LevelNumber) || !GlobalSingletonBehaviour <ProjectSettings>.I.isLORVOZA_Collector)
        {         
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Awake is overridden with an empty body, so the base Awake setup is skipped for this object.
    /// </summary>
    protected override void Awake()
    {

    }

    /// <summary>
    /// Workers have nothing to do here; the coroutine ends after one frame.
    /// </summary>
    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        yield return null;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (LocalSingletonBehaviour<PuzzleManager>.I.CanTakePuzzlesOnLevel)
        {
            var fp = Instantiate(flyingPuzzlePrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUIMain.transform);
            fp.transform.position = transform.position;
            // The flight runs on an external coroutine runner because this object is destroyed
            // right afterwards, which would stop its own coroutines.
            UThen.CoroutineRunner<UThen.LocalCoroutineRunner>.RunCoroutine(IEPlayFlyingPuzzle(fp, LocalSingletonBehaviour<GameManager>.I.Camera.WorldToScreenPoint(transform.position)));
            LocalSingletonBehaviour<PuzzleManager>.I.ChangePuzzleStatus(LocalSingletonBehaviour<GameManager>.I.LevelNumber);
            Destroy(gameObject);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {

    }

    public override void OnPointerExit(PointerEventData eventData)
    {

    }

    private IEnumerator IEPlayFlyingPuzzle(FlyingPuzzleUI flyingPuzzleUI, Vector3 from)
    {
        // One frame is skipped before DoFly starts with 600 and the indicator's position as the
        // target. Afterwards the piece is destroyed, the found effect is shown and the indicator
        // is refreshed.
        yield return null;
        yield return flyingPuzzleUI.DoFly(600, from, LocalSingletonBehaviour<GameGUIManager>.I.PanelLevelState.PuzzleFoundedIndicator.transform.position);
        Destroy(flyingPuzzleUI.gameObject);
        LocalSingletonBehaviour<GameGUIManager>.I.PanelLevelState.PuzzleFoundedEffect.gameObject.SetActive(true);
        LocalSingletonBehaviour<GameGUIManager>.I.PanelLevelState.GetComponent<PanelLevelState>().UpdatePuzzleFoundedIndicator();
    }
}
