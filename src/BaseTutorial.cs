using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Base of the level tutorials: world and UI arrows, localized hints and the observing of
/// NotificationCenter events that the steps of a tutorial use.
/// </summary>
public abstract class BaseTutorial : MonoBehaviour
{
    private const float HINT_FADE_DURATION = 0.25f;
    private const float ARROW_MOVE_PERIOD = 0.6f;

    /// <summary>
    /// The arrow over the map; its copies go on the world canvas (GameManager.CanvasUI).
    /// </summary>
    [SerializeField] private GameObject arrowPrefab;

    /// <summary>
    /// The arrow over the screen UI; its copies go on overlayRoot.
    /// </summary>
    [SerializeField] private RectTransform arrowUIPrefab;

    [SerializeField] private TextMeshProUGUI hintPrefab;

    /// <summary>
    /// The layer of the main canvas under the windows, for the hints on the screen.
    /// </summary>
    [SerializeField] private RectTransform hintsRoot;

    /// <summary>
    /// The layer of the main canvas over the windows, for the hints shown in an open panel and
    /// for the UI arrows.
    /// </summary>
    [SerializeField] private RectTransform overlayRoot;

    private readonly List<GameObject> worldArrows = new List<GameObject>();
    private readonly List<RectTransform> uiArrows = new List<RectTransform>();

    /// <summary>
    /// The arrows on show, world and UI, in the order they were shown.
    /// </summary>
    private readonly List<GameObject> shownArrows = new List<GameObject>();
    private readonly Dictionary<GameObject, Coroutine> arrowMoves = new Dictionary<GameObject, Coroutine>();

    /// <summary>
    /// The hint on the screen and the hint over the windows: a hint shown on a layer takes the
    /// place of the one there.
    /// </summary>
    private TextMeshProUGUI screenHint;
    private TextMeshProUGUI panelHint;

    /// <summary>
    /// The hints on show in the order they were shown; a hint that fades out is no longer in it.
    /// </summary>
    private readonly List<TextMeshProUGUI> shownHints = new List<TextMeshProUGUI>();

    /// <summary>
    /// The timer of a timed hint or the fade of a hint being hidden.
    /// </summary>
    private readonly Dictionary<TextMeshProUGUI, Coroutine> hintRoutines = new Dictionary<TextMeshProUGUI, Coroutine>();

    private readonly Dictionary<string, Action<Notification>> observers = new Dictionary<string, Action<Notification>>();

    /// <summary>
    /// True from Launch until StopTutorial.
    /// </summary>
    public bool IsRunning { get; private set; }

    /// <summary>
    /// Starts the tutorial; subclasses call this first and then arm their first step.
    /// </summary>
    public virtual void Launch()
    {
        IsRunning = true;
    }

    /// <summary>
    /// Ends the tutorial and runs RemoveAllCallbacks: no step is left armed or observing, the
    /// arrows and hints go, and every object and UI control is unblocked, including the block
    /// rules that would lock controls made later.
    /// </summary>
    public virtual void StopTutorial()
    {
        if (!IsRunning)
        {
            return;
        }
        IsRunning = false;

        RemoveAllCallbacks();
        foreach (string observedName in observers.Keys.ToList())
        {
            StopObserveEvent(observedName);
        }
        StopAllCoroutines();
        arrowMoves.Clear();
        hintRoutines.Clear();
        HideArrows();
        foreach (TextMeshProUGUI hint in new[] { screenHint, panelHint }.Where(x => x != null))
        {
            hint.gameObject.SetActive(false);
        }
        shownHints.Clear();

        GamePlayBlockController blockController = LocalSingletonBehaviour<GamePlayBlockController>.I;
        foreach (BaseInObject @object in blockController.GetAllObjects())
        {
            blockController.UnblockObject(@object);
        }
        foreach (GamePlayBlockItemUITypes type in Enum.GetValues(typeof(GamePlayBlockItemUITypes)))
        {
            blockController.UnblockUI(type);
        }
        foreach (GamePlayBlockItemUI item in blockController.GetAllUI())
        {
            item.Blocked = false;
        }
        blockController.UnblockAllObjects();
        blockController.UnblockAllUI();
    }

    /// <summary>
    /// Unsubscribes every step handler the tutorial can have armed.
    /// </summary>
    protected abstract void RemoveAllCallbacks();

    /// <summary>
    /// Puts a world-space arrow at the position, on the given side, and returns it: arrowOffsetX
    /// to the left or right and arrowOffsetY up or down as the side says, turned to point at the
    /// position.
    /// </summary>
    protected GameObject MoveArrow(Vector3 worldPosition, ArrowSide side, float arrowOffsetX = 45f, float arrowOffsetY = 15f)
    {
        GameObject arrow = worldArrows.FirstOrDefault(x => !x.activeSelf);
        if (arrow == null)
        {
            arrow = Instantiate(arrowPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
            worldArrows.Add(arrow);
        }

        Vector2 direction = GetDirection(side);
        arrow.name = "Arrow " + side;
        arrow.transform.position = worldPosition + new Vector3(direction.x * arrowOffsetX, direction.y * arrowOffsetY, 0f);
        arrow.transform.rotation = GetRotation(side);
        arrow.SetActive(true);
        shownArrows.Remove(arrow);
        shownArrows.Add(arrow);
        return arrow;
    }

    /// <summary>
    /// Takes a free arrow from the UI arrow pool; it shows from now on, and the caller places it
    /// (its position, then MoveArrowUI).
    /// </summary>
    protected RectTransform GetFreeArrowUI()
    {
        RectTransform arrow = uiArrows.FirstOrDefault(x => !x.gameObject.activeSelf);
        if (arrow == null)
        {
            arrow = Instantiate(arrowUIPrefab, overlayRoot);
            uiArrows.Add(arrow);
        }

        // A pooled arrow starts afresh, not where it was last.
        arrow.anchoredPosition = Vector2.zero;
        arrow.rotation = Quaternion.identity;
        arrow.gameObject.SetActive(true);
        shownArrows.Remove(arrow.gameObject);
        shownArrows.Add(arrow.gameObject);
        return arrow;
    }

    /// <summary>
    /// Places a UI arrow at the anchored position with the given anchors and animates it: it
    /// stands distance away on the given side, points at the position and swings moveDistance
    /// towards it and back.
    /// </summary>
    protected void MoveArrowUI(RectTransform arrow, Vector2 position, Vector2 anchorMin, Vector2 anchorMax, ArrowSide side, float distance = 75f, float moveDistance = 35f)
    {
        Vector2 direction = GetDirection(side);
        arrow.name = "ArrowUI " + side;
        arrow.anchorMin = anchorMin;
        arrow.anchorMax = anchorMax;
        arrow.anchoredPosition = position + direction * distance;
        arrow.rotation = GetRotation(side);
        if (!arrow.gameObject.activeSelf)
        {
            arrow.gameObject.SetActive(true);
            shownArrows.Add(arrow.gameObject);
        }

        StopArrowMove(arrow.gameObject);
        arrowMoves[arrow.gameObject] = StartCoroutine(IEMoveArrowUI(arrow, arrow.anchoredPosition, -direction * moveDistance));
    }

    /// <summary>
    /// Shows a localized hint at the anchors, moved up or down by offsetY; with timed true it
    /// hides itself after duration seconds.
    /// </summary>
    protected void ShowHint(bool inPanel, string text, Vector2 anchorMin, Vector2 anchorMax, float offsetY = 0f, Transform target = null, bool timed = false, float duration = 1f)
    {
        ShowHint(inPanel, text, anchorMin, anchorMax, new Vector2(0f, offsetY), target, timed, duration);
    }

    /// <summary>
    /// Shows a localized hint at the anchors (at the target, when one is given), moved by
    /// offset: over the open panel when inPanel, else on the screen, in place of the hint shown
    /// there. With timed true it hides itself after duration seconds.
    /// </summary>
    protected void ShowHint(bool inPanel, string text, Vector2 anchorMin, Vector2 anchorMax, Vector2 offset, Transform target = null, bool timed = false, float duration = 1f)
    {
        RectTransform parent = inPanel ? overlayRoot : hintsRoot;
        TextMeshProUGUI hint = inPanel ? panelHint : screenHint;
        if (hint == null)
        {
            hint = Instantiate(hintPrefab, parent);
            hint.name = inPanel ? "PanelHint" : "Hint";
            if (inPanel)
            {
                panelHint = hint;
            }
            else
            {
                screenHint = hint;
            }
        }

        hint.text = text;
        hint.color = hintPrefab.color;

        RectTransform rect = hint.GetComponent<RectTransform>();
        rect.anchorMin = anchorMin;
        rect.anchorMax = anchorMax;
        rect.anchoredPosition = offset;
        if (target != null)
        {
            rect.position = target.position + (Vector3)offset;
        }
        else
        {
            // The canvas covers the screen with its middle at its origin, so the anchors place
            // the hint on the screen as Unity's layout would.
            Vector2 anchor = (anchorMin + anchorMax) / 2f;
            rect.localPosition = new Vector3((anchor.x - 0.5f) * Screen.width + offset.x, (anchor.y - 0.5f) * Screen.height + offset.y, 0f);
        }

        hint.gameObject.SetActive(true);
        StopHintRoutine(hint);
        shownHints.Remove(hint);
        shownHints.Add(hint);
        if (timed)
        {
            hintRoutines[hint] = StartCoroutine(IEHideHintAfter(hint, duration));
        }
    }

    /// <summary>
    /// Hides the hint shown last: it fades out, or goes at once when immediately.
    /// </summary>
    protected void HideHint(bool immediately = false)
    {
        if (shownHints.Count > 0)
        {
            HideHint(shownHints[shownHints.Count - 1], immediately);
        }
    }

    protected void HideAllHints()
    {
        foreach (TextMeshProUGUI hint in shownHints.ToList())
        {
            HideHint(hint, false);
        }
    }

    /// <summary>
    /// Hides every world and UI arrow; they go back to their pools.
    /// </summary>
    protected void HideArrows()
    {
        foreach (GameObject arrow in shownArrows.ToList())
        {
            HideArrow(arrow);
        }
    }

    /// <summary>
    /// Hides one arrow returned by MoveArrow (or taken by GetFreeArrowUI).
    /// </summary>
    protected void HideArrow(GameObject arrow)
    {
        if (arrow == null)
        {
            return;
        }
        StopArrowMove(arrow);
        arrow.SetActive(false);
        shownArrows.Remove(arrow);
    }

    /// <summary>
    /// Hides the arrow shown last, world or UI.
    /// </summary>
    protected void HideLastArrow()
    {
        if (shownArrows.Count > 0)
        {
            HideArrow(shownArrows[shownArrows.Count - 1]);
        }
    }

    /// <summary>
    /// Observes a NotificationCenter name; the notification goes to this tutorial's method of the
    /// same name that takes a Notification, as Unity's SendMessage finds it.
    /// </summary>
    protected void StartObserveEvent(string name)
    {
        if (observers.ContainsKey(name))
        {
            return;
        }

        MethodInfo method = FindObserverMethod(name);
        if (method == null)
        {
            throw new MissingMethodException(GetType().Name, name);
        }
        Action<Notification> handler = (Action<Notification>)Delegate.CreateDelegate(typeof(Action<Notification>), this, method);
        Action<Notification> observer = notification =>
        {
            if (IsRunning)
            {
                handler(notification);
            }
        };
        observers.Add(name, observer);
        NotificationCenter.DefaultCenter().AddObserver(observer, name);
    }

    protected void StopObserveEvent(string name)
    {
        if (observers.TryGetValue(name, out Action<Notification> observer))
        {
            observers.Remove(name);
            NotificationCenter.DefaultCenter().RemoveObserver(observer, name);
        }
    }

    private void OnDestroy()
    {
        foreach (string observedName in observers.Keys.ToList())
        {
            StopObserveEvent(observedName);
        }
    }

    private MethodInfo FindObserverMethod(string name)
    {
        for (Type type = GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(Notification) }, null);
            if (method != null)
            {
                return method;
            }
        }
        return null;
    }

    private void HideHint(TextMeshProUGUI hint, bool immediately)
    {
        shownHints.Remove(hint);
        StopHintRoutine(hint);
        if (immediately)
        {
            hint.gameObject.SetActive(false);
        }
        else
        {
            hintRoutines[hint] = StartCoroutine(IEFadeHint(hint));
        }
    }

    private void StopHintRoutine(TextMeshProUGUI hint)
    {
        if (hintRoutines.TryGetValue(hint, out Coroutine routine))
        {
            hintRoutines.Remove(hint);
            StopCoroutine(routine);
        }
    }

    private IEnumerator IEHideHintAfter(TextMeshProUGUI hint, float duration)
    {
        yield return new WaitForSeconds(duration);
        hintRoutines.Remove(hint);
        HideHint(hint, false);
    }

    private IEnumerator IEFadeHint(TextMeshProUGUI hint)
    {
        Color color = hint.color;
        float startAlpha = color.a;
        for (float time = 0f; time < HINT_FADE_DURATION; time += Time.deltaTime)
        {
            color.a = Mathf.Lerp(startAlpha, 0f, time / HINT_FADE_DURATION);
            hint.color = color;
            yield return null;
        }
        hintRoutines.Remove(hint);
        hint.gameObject.SetActive(false);
    }

    private void StopArrowMove(GameObject arrow)
    {
        if (arrowMoves.TryGetValue(arrow, out Coroutine move))
        {
            arrowMoves.Remove(arrow);
            StopCoroutine(move);
        }
    }

    /// <summary>
    /// Swings the arrow from its place by the move and back, until it is hidden.
    /// </summary>
    private IEnumerator IEMoveArrowUI(RectTransform arrow, Vector2 place, Vector2 move)
    {
        float time = 0f;
        while (arrow != null && arrow.gameObject.activeSelf)
        {
            time += Time.deltaTime;
            // 0 at the place, 1 at the far end of the move, back at 0 after a period.
            float phase = time / ARROW_MOVE_PERIOD % 1f;
            arrow.anchoredPosition = place + move * (1f - Math.Abs(1f - 2f * phase));
            yield return null;
        }
    }

    /// <summary>
    /// The side of the target on which the arrow stands.
    /// </summary>
    private static Vector2 GetDirection(ArrowSide side)
    {
        switch (side)
        {
            case ArrowSide.Bot:
                return new Vector2(0f, -1f);
            case ArrowSide.Left:
                return new Vector2(-1f, 0f);
            case ArrowSide.LeftBot:
                return new Vector2(-1f, -1f);
            case ArrowSide.LeftTop:
                return new Vector2(-1f, 1f);
            case ArrowSide.Right:
                return new Vector2(1f, 0f);
            case ArrowSide.RightBot:
                return new Vector2(1f, -1f);
            case ArrowSide.RightTop:
                return new Vector2(1f, 1f);
            default:
                return new Vector2(0f, 1f);
        }
    }

    /// <summary>
    /// The arrow's sprite points right; it is turned to point from its side at the target.
    /// </summary>
    private static Quaternion GetRotation(ArrowSide side)
    {
        Vector2 pointing = -GetDirection(side);
        return Quaternion.Euler(0f, 0f, (float)(Math.Atan2(pointing.y, pointing.x) * 180.0 / Math.PI));
    }
}
