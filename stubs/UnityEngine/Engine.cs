// Stand-in for the Unity player loop (not a Unity API): the scene's objects, the lifecycle calls
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, the end-of-frame
// destroys, and a text dump of what the screen shows. The engine is not here; see README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        private static int suspended;
        // The game clock in double, as Unity keeps it (Time.timeAsDouble): a float sum of the
        // frame times drifts.
        private static double clock;

        /// <summary>
        /// The number of frames run since the scene was reset.
        /// </summary>
        internal static int Frame { get; private set; }

        internal static bool Suspended => suspended > 0;

        /// <summary>
        /// Empties the scene (its objects get OnDisable and OnDestroy) and resets the clock (a new
        /// scene, or a new test).
        /// </summary>
        public static void Reset()
        {
            foreach (var go in Objects.Where(o => o.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            Objects.Clear();
            destroyQueue.Clear();
            suspended = 0;
            Frame = 0;
            clock = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
        }

        /// <summary>
        /// Loads a scene built in code, as Unity loads a scene file: the objects and their fields are
        /// all set before Awake and OnEnable run for the active ones, in the order they were made.
        /// </summary>
        public static void LoadScene(Action build)
        {
            using (Suspend())
            {
                build();
            }
            foreach (var go in Objects.Where(o => o.transform.parent == null).ToList())
            {
                Activate(go);
            }
        }

        /// <summary>
        /// Runs one frame of deltaTime seconds.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Frame++;
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            Time.time = (float)clock;
            foreach (var behaviour in Behaviours())
            {
                if (!behaviour.Started && behaviour.isActiveAndEnabled)
                {
                    behaviour.Started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.Started && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send("Update");
                }
            }
            foreach (var behaviour in Behaviours())
            {
                foreach (var coroutine in behaviour.Coroutines.ToList())
                {
                    // A coroutine stepped this frame (started in Start or Update) goes on next frame.
                    if (!coroutine.Done && coroutine.Ready && coroutine.LastStepFrame < Frame && behaviour && behaviour.gameObject.activeInHierarchy)
                    {
                        coroutine.Step();
                    }
                }
            }
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.Started && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send("LateUpdate");
                }
            }
            foreach (var entry in destroyQueue.ToList())
            {
                if (entry.time <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.target);
                }
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Runs frames of at most step seconds until the given game time has passed.
        /// </summary>
        public static void Run(float seconds, float step = 0.05f)
        {
            for (float left = seconds; left > 1e-5f; left -= step)
            {
                Step(Math.Min(step, left));
            }
        }

        /// <summary>
        /// What the screen shows: each active object with its position and the text, sprite or
        /// fill that its components show, indented under its parent.
        /// </summary>
        public static string Dump(Func<GameObject, bool> include = null)
        {
            var text = new StringBuilder();
            foreach (var go in Objects.Where(o => o && o.transform.parent == null && o.activeSelf).ToList())
            {
                Dump(go, 0, text, include ?? (o => true));
            }
            return text.ToString();
        }

        /// <summary>
        /// One line for an object: its name, position and what its components show (a colour only
        /// when it is not white).
        /// </summary>
        private static string Describe(GameObject go)
        {
            var line = new StringBuilder($"{go.name} @({go.transform.position.x:0.#}, {go.transform.position.y:0.#})");
            foreach (var component in go.Components)
            {
                if (component is Behaviour b && !b.enabled || component is Renderer r && !r.enabled)
                {
                    continue;
                }
                foreach (var member in new[] { "text", "sprite", "fillAmount", "color" })
                {
                    var property = component.GetType().GetField(member) as System.Reflection.MemberInfo ?? component.GetType().GetProperty(member);
                    var value = property is System.Reflection.FieldInfo f ? f.GetValue(component) : (property as System.Reflection.PropertyInfo)?.GetValue(component);
                    if (value is Object o ? o : value != null && !(value is float fill && fill >= 1f) && !(value is Color color && color == Color.white))
                    {
                        line.Append($" {member}=\"{value}\"");
                    }
                }
            }
            return line.ToString();
        }

        private static void Dump(GameObject go, int depth, StringBuilder text, Func<GameObject, bool> include)
        {
            if (!go.activeSelf || !include(go))
            {
                return;
            }
            text.Append(new string(' ', depth * 2)).AppendLine(Describe(go));
            foreach (Transform child in go.transform)
            {
                Dump(child.gameObject, depth + 1, text, include);
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList();
        }

        internal static IDisposable Suspend()
        {
            suspended++;
            return new Resume();
        }

        private sealed class Resume : IDisposable
        {
            public void Dispose()
            {
                suspended--;
            }
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour behaviour && !Suspended && component.gameObject.activeInHierarchy)
            {
                Wake(behaviour);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (Suspended || go.activeInHierarchy == wasActive)
            {
                return;
            }
            if (wasActive)
            {
                foreach (var behaviour in Tree(go).Where(b => b.Awoken && b.enabled))
                {
                    behaviour.Send("OnDisable");
                    behaviour.StopAllCoroutines();
                }
            }
            else
            {
                Activate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!Suspended && go.activeInHierarchy)
            {
                foreach (var behaviour in Tree(go))
                {
                    Wake(behaviour);
                }
            }
        }

        private static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                behaviour.Send("Awake");
            }
            if (behaviour.enabled && behaviour && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.Send("OnEnable");
            }
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            Wake(behaviour);
        }

        private static IEnumerable<MonoBehaviour> Tree(GameObject go)
        {
            foreach (var behaviour in go.Components.OfType<MonoBehaviour>().ToList())
            {
                yield return behaviour;
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    foreach (var behaviour in Tree(child.gameObject))
                    {
                        yield return behaviour;
                    }
                }
            }
        }

        internal static void QueueDestroy(Object target, float delay = 0f)
        {
            destroyQueue.Add((target, Time.time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (!target)
            {
                return;
            }
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var component in go.Components.ToList())
                {
                    DestroyComponent(component);
                }
                go.transform.Detach();
                go.IsDestroyed = true;
                Objects.Remove(go);
            }
            else if (target is Component component)
            {
                DestroyComponent(component);
                component.gameObject.Components.Remove(component);
            }
            else
            {
                target.IsDestroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour && behaviour.Awoken)
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Send("OnDisable");
                }
                behaviour.StopAllCoroutines();
                behaviour.Send("OnDestroy");
            }
            component.IsDestroyed = true;
        }
    }
}
