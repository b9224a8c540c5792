// Stand-in for Unity's MonoBehaviour, coroutines and their yield instructions, Time and Input.
// The engine is not here; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool Awoken;
        [NonSerialized] internal bool Started;
        [NonSerialized] internal readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // An inactive game object makes this stub throw, whereas Unity logs this error and
            // returns null without throwing.
            if (!gameObject.activeInHierarchy)
            {
                throw new InvalidOperationException($"Coroutine couldn't be started because the game object '{name}' is inactive!");
            }
            var coroutine = new Coroutine(this, routine);
            Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine?.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }

        /// <summary>
        /// Calls a Unity message (Awake, Start, Update...) declared on this class or a base, as the
        /// engine does: the most derived declaration of that name, of any access.
        /// </summary>
        internal void Send(string message)
        {
            MethodInfo method;
            var key = (GetType(), message);
            lock (Messages)
            {
                if (!Messages.TryGetValue(key, out method))
                {
                    for (var type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    {
                        method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    }
                    Messages[key] = method;
                }
            }
            if (method == null)
            {
                return;
            }
            try
            {
                var result = method.Invoke(this, null);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private object waitFor;
        private float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        /// <summary>
        /// Unity's Coroutine exposes no such property; it is public only in this stub.
        /// </summary>
        public bool Done { get; private set; }

        /// <summary>
        /// The engine frame in which the routine last ran.
        /// </summary>
        internal int LastStepFrame { get; private set; }

        internal void Stop()
        {
            Done = true;
            owner.Coroutines.Remove(this);
        }

        internal bool Ready
        {
            get
            {
                switch (waitFor)
                {
                    case Coroutine other:
                        return other.Done;
                    case WaitForSeconds _:
                    // The realtime wait is measured on Time.time here, the same game clock as
                    // WaitForSeconds; Unity measures it in real time, unaffected by
                    // Time.timeScale.
                    case WaitForSecondsRealtime _:
                        return Time.time >= resumeTime;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Runs the routine to its next yield. A yielded IEnumerator runs inside this coroutine to
        /// its end before the outer one goes on.
        /// </summary>
        internal void Step()
        {
            LastStepFrame = Engine.Frame;
            while (!Done)
            {
                var routine = routines.Peek();
                if (!routine.MoveNext())
                {
                    routines.Pop();
                    if (routines.Count == 0)
                    {
                        Stop();
                    }
                    continue;
                }
                waitFor = routine.Current;
                switch (waitFor)
                {
                    case IEnumerator inner:
                        routines.Push(inner);
                        continue;
                    case WaitForSeconds wait:
                        resumeTime = Time.time + wait.Seconds;
                        break;
                    case WaitForSecondsRealtime wait:
                        resumeTime = Time.time + wait.Seconds;
                        break;
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSecondsRealtime(float time)
        {
            Seconds = time;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        private static readonly HashSet<int> pressed = new HashSet<int>();

        /// <summary>
        /// Only buttons given to PressMouseButton count as down; no mouse is read.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return pressed.Contains(button);
        }

        /// <summary>
        /// Stand-in: a button pressed now is down for the next frame that runs.
        /// </summary>
        public static void PressMouseButton(int button)
        {
            pressed.Add(button);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }
    }
}
