// Stand-in for the native web view plugin: keeps margins, visibility and URL.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public bool Initialized { get; private set; }
    public int[] Margins { get; private set; } = new int[4];
    public bool Visibility { get; private set; }
    public string Url { get; private set; }

    /// <summary>
    /// Ignores all callbacks, which the native plugin invokes on page events.
    /// </summary>
    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null)
    {
        Initialized = true;
    }

    public void SetMargins(int left, int top, int right, int bottom) => Margins = new[] { left, top, right, bottom };
    public void SetVisibility(bool visibility) => Visibility = visibility;
    public void LoadURL(string url) => Url = url;
}
