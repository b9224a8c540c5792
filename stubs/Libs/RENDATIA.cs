// Stand-in for RENDATIA's window manager (the outside library is not here; see README).
// Windows are GameObjects known by name; open means active. There is no animation or sound.
using System.Collections.Generic;
using UnityEngine;

namespace RENDATIA
{
    public class RENDATIA_WindowManager : MonoBehaviour
    {
        private readonly Dictionary<string, GameObject> windows = new Dictionary<string, GameObject>();

        // Stand-in for the windows the real manager is given in the editor. The window is known by
        // its GameObject name and starts closed.
        public void RegisterWindow(GameObject window)
        {
            windows[window.name] = window;
            window.SetActive(false);
        }

        // Returns null for a name that was never registered.
        public GameObject GetWindow(string windowName)
        {
            GameObject window;
            return windowName != null && windows.TryGetValue(windowName, out window) ? window : null;
        }

        // Opens the given window and the window named moveOption, whichever are given.
        public void OpenWindow(GameObject window = null, string moveOption = null)
        {
            if (window != null)
            {
                window.SetActive(true);
            }
            Require(moveOption)?.SetActive(true);
        }

        // Closes the given window and the window named windowName, then opens nextWindow if given.
        // animate and playSound have no effect here.
        public void CloseWindow(GameObject window = null, GameObject nextWindow = null, string windowName = null, bool animate = false, bool playSound = false)
        {
            if (window != null)
            {
                window.SetActive(false);
            }
            Require(windowName)?.SetActive(false);
            if (nextWindow != null)
            {
                nextWindow.SetActive(true);
            }
        }

        // Stand-in for the host: the windows open now, which take the pointer from what lies below.
        public List<GameObject> OpenWindows()
        {
            return new List<GameObject>(windows.Values).FindAll(window => window != null && window.activeSelf);
        }

        // A name that is given must be registered, so a misspelt name fails loudly.
        private GameObject Require(string windowName)
        {
            if (windowName == null)
            {
                return null;
            }
            GameObject window = GetWindow(windowName);
            if (window == null)
            {
                throw new KeyNotFoundException("RENDATIA_WindowManager: no window named \"" + windowName + "\" is registered, or it was destroyed.");
            }
            return window;
        }
    }
}
