// Stand-in for Unity UI's UnityEngine.EventSystems (the com.unity.ugui package is not here; see README).
// There is no EventSystem or raycaster: PointerInput delivers pointer events to a chosen GameObject
// the way ExecuteEvents.ExecuteHierarchy does after a raycast hit.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        // Screen position of the pointer; PointerInput uses the target's transform.position.
        public Vector2 position { get; set; }
    }

    public static class PointerInput
    {
        public static bool Click(GameObject target)
        {
            return ExecuteHierarchy<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e));
        }

        public static bool Enter(GameObject target)
        {
            return ExecuteHierarchy<IPointerEnterHandler>(target, (h, e) => h.OnPointerEnter(e));
        }

        public static bool Exit(GameObject target)
        {
            return ExecuteHierarchy<IPointerExitHandler>(target, (h, e) => h.OnPointerExit(e));
        }

        // Finds the first object, from target up through its parents, that has an enabled handler of
        // type T, and calls every such handler on it. Nothing happens unless target is active in the
        // hierarchy. Returns whether any handler was called.
        private static bool ExecuteHierarchy<T>(GameObject target, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            PointerEventData eventData = new PointerEventData { position = target.transform.position };
            for (GameObject go = target; go != null; go = go.transform.parent != null ? go.transform.parent.gameObject : null)
            {
                List<T> handlers = GetHandlers<T>(go);
                if (handlers.Count > 0)
                {
                    foreach (T handler in handlers)
                    {
                        call(handler, eventData);
                    }
                    return true;
                }
            }
            return false;
        }

        // The handlers are collected before any is called, as ExecuteEvents does, so a handler that
        // destroys or disables its object does not change who receives this event.
        private static List<T> GetHandlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> handlers = new List<T>();
            foreach (Component component in go.GetComponents<Component>())
            {
                if (component != null && component is T handler && !(component is Behaviour behaviour && !behaviour.enabled))
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }
    }
}
