// Stand-in for the UThen coroutine helpers (the outside library is not here; see README).
// CoroutineRunner<T> runs a coroutine on a runner object, so it keeps going after its caller is destroyed.
using System.Collections;
using UnityEngine;

namespace UThen
{
    public class LocalCoroutineRunner : MonoBehaviour
    {
    }

    public static class CoroutineRunner<T> where T : MonoBehaviour
    {
        private static T runner;

        // Uses the T already in the scene, or creates a GameObject named after T to hold one.
        public static Coroutine RunCoroutine(IEnumerator routine)
        {
            if (runner == null)
            {
                runner = UnityEngine.Object.FindObjectOfType<T>();
            }
            if (runner == null)
            {
                runner = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return runner.StartCoroutine(routine);
        }
    }
}
