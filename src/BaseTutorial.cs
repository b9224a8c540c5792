using System;
using UnityEngine;

/// <summary>
/// Base of the level tutorials: world and UI arrows, localized hints and the observing of
/// NotificationCenter events that the steps of a tutorial use.
/// </summary>
public abstract class BaseTutorial : MonoBehaviour
{
    /// <summary>
    /// Starts the tutorial; subclasses call this first and then arm their first step.
    /// </summary>
    public virtual void Launch()
    {
        throw new NotImplementedException("issue 5: start the tutorial (mark it running and prepare the arrow and hint pools)");
    }

    /// <summary>
    /// Ends the tutorial and runs RemoveAllCallbacks.
    /// </summary>
    public virtual void StopTutorial()
    {
        throw new NotImplementedException("issue 5: run RemoveAllCallbacks, hide every arrow and hint, stop observing events and unblock all objects and UI");
    }

    /// <summary>
    /// Unsubscribes every step handler the tutorial can have armed.
    /// </summary>
    protected abstract void RemoveAllCallbacks();

    /// <summary>
    /// Puts a world-space arrow at the position, on the given side, and returns it.
    /// </summary>
    protected GameObject MoveArrow(Vector3 worldPosition, ArrowSide side, float arrowOffsetX = 45f, float arrowOffsetY = 15f)
    {
        throw new NotImplementedException("issue 5: take a free world arrow, place it at worldPosition on the given side with the offsets, show and return it");
    }

    /// <summary>
    /// Takes a free arrow from the UI arrow pool.
    /// </summary>
    protected RectTransform GetFreeArrowUI()
    {
        throw new NotImplementedException("issue 5: take a hidden UI arrow from the pool (or create one) and return its RectTransform");
    }

    /// <summary>
    /// Places a UI arrow at the anchored position with the given anchors and animates it.
    /// </summary>
    protected void MoveArrowUI(RectTransform arrow, Vector2 position, Vector2 anchorMin, Vector2 anchorMax, ArrowSide side, float distance = 75f, float moveDistance = 35f)
    {
        throw new NotImplementedException("issue 5: set the arrow's anchors and anchored position, turn it to the side at distance and animate it by moveDistance");
    }

    /// <summary>
    /// Shows a localized hint at the anchors, moved up or down by offsetY; with timed true it
    /// hides itself after duration seconds.
    /// </summary>
    protected void ShowHint(bool inPanel, string text, Vector2 anchorMin, Vector2 anchorMax, float offsetY = 0f, Transform target = null, bool timed = false, float duration = 1f)
    {
        throw new NotImplementedException("issue 5: show the hint text (over the open panel when inPanel) at the anchors with the vertical offset; when timed, hide it after duration seconds");
    }

    /// <summary>
    /// Shows a localized hint at the anchors, moved by offset.
    /// </summary>
    protected void ShowHint(bool inPanel, string text, Vector2 anchorMin, Vector2 anchorMax, Vector2 offset, Transform target = null, bool timed = false, float duration = 1f)
    {
        throw new NotImplementedException("issue 5: show the hint text (over the open panel when inPanel) at the anchors moved by offset; when timed, hide it after duration seconds");
    }

    protected void HideHint(bool immediately = false)
    {
        throw new NotImplementedException("issue 5: hide the last shown hint");
    }

    protected void HideAllHints()
    {
        throw new NotImplementedException("issue 5: hide every shown hint");
    }

    protected void HideArrows()
    {
        throw new NotImplementedException("issue 5: hide every world and UI arrow and return them to their pools");
    }

    /// <summary>
    /// Hides one arrow returned by MoveArrow.
    /// </summary>
    protected void HideArrow(GameObject arrow)
    {
        throw new NotImplementedException("issue 5: hide this world arrow and return it to the pool");
    }

    protected void HideLastArrow()
    {
        throw new NotImplementedException("issue 5: hide the arrow shown last");
    }

    /// <summary>
    /// Observes a NotificationCenter name; the notification goes to this tutorial's method of the
    /// same name that takes a Notification.
    /// </summary>
    protected void StartObserveEvent(string name)
    {
        throw new NotImplementedException("issue 5: observe the NotificationCenter name and call the tutorial's method of that name with the Notification");
    }

    protected void StopObserveEvent(string name)
    {
        throw new NotImplementedException("issue 5: stop observing the NotificationCenter name");
    }
}
