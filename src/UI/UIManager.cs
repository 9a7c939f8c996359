/*
 * Keeps a serialized list of the scene's windows for lookup by type, and a stack of open windows
 * whose last entry is the active one. Opening a window pushes it, activates its GameObject, then
 * calls Open. Closing pops the top window, calls Close, then deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa.UI
{
    /// <summary>
    /// Holds the scene's windows. A popup opens over the open windows; any other window closes
    /// them first.
    /// </summary>
    [Prefab("UIManager")]
    public class UIManager : SingletonMonoBehaviour<UIManager>
    {
        [SerializeField]
        private List<Window> _windows = new List<Window>();

        private readonly List<Window> _openWindows = new List<Window>();


        public T GetWindow<T>() where T : Window
        {
            // Returns the first window of type T or a subclass of it. If none matches, Find gives
            // null and the cast yields null.
            return (T)_windows.Find(window => window is T);
        }


        public void OpenWindow(Window window)
        {
            if (window.Mode != WindowMode.Popup)
            {
                // Each CloseActiveWindow call pops one window, so the loop ends, closing windows
                // from top to bottom.
                while (_openWindows.Count > 0)
                {
                    CloseActiveWindow();
                }
            }
            // Removing before adding keeps a window from being listed twice, so reopening an
            // already open popup moves it to the top.
            _openWindows.Remove(window);
            _openWindows.Add(window);
            window.gameObject.SetActive(true);
            window.Open();
        }


        public void CloseActiveWindow()
        {
            if (_openWindows.Count == 0) { return; }
            var window = _openWindows[_openWindows.Count - 1];
            _openWindows.RemoveAt(_openWindows.Count - 1);
            window.Close();
            window.gameObject.SetActive(false);
        }


        public bool IsWindowOpen(Window window)
        {
            return _openWindows.Contains(window);
        }
    }
}
