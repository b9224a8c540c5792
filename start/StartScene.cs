using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// What the start runs and reads its typed commands against, a level or the award screen: frames
/// and pointer input as both deliver them, and what the screen shows.
/// </summary>
public abstract class StartScene
{
    /// <summary>
    /// Seconds of game time per frame.
    /// </summary>
    public const float FRAME = 0.05f;

    public abstract string Look();

    public void Wait(float seconds)
    {
        Engine.Run(seconds, FRAME);
    }

    /// <summary>
    /// A pointer click, enter or exit on the active object of that name that handles it, then a
    /// frame.
    /// </summary>
    public bool Pointer(string kind, string name)
    {
        var target = Find(name);
        var windows = LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I;
        var open = windows == null ? new List<GameObject>() : windows.OpenWindows();
        // An open window covers the screen: only its own controls take the pointer.
        if (target == null || open.Count > 0 && !open.Any(window => target.transform == window.transform || IsChild(target.transform, window.transform)))
        {
            return false;
        }
        if (kind == "click")
        {
            Input.PressMouseButton(0);
        }
        bool handled = kind == "click" ? PointerInput.Click(target) : kind == "hover" ? PointerInput.Enter(target) : PointerInput.Exit(target);
        Engine.Step(FRAME);
        return handled;
    }

    private static bool IsChild(Transform child, Transform parent)
    {
        for (var t = child.parent; t != null; t = t.parent)
        {
            if (t == parent)
            {
                return true;
            }
        }
        return false;
    }

    public static GameObject Find(string name)
    {
        var named = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Where(go => go.name == name || go.name == name + "(Clone)").ToList();
        return named.LastOrDefault(go => go.GetComponent<IPointerClickHandler>() != null || go.GetComponent<IPointerEnterHandler>() != null)
            ?? named.FirstOrDefault();
    }
}
