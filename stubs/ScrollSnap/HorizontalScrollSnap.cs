// Stand-in for the UI Extensions horizontal scroll snap: keeps the current page.
using System;

namespace UnityEngine.UI.Extensions;

public class HorizontalScrollSnap : MonoBehaviour
{
    int _page;

    public event Action<int> OnPageChanged;

    public int DefaultPage
    {
        get { return _page; }
        set { _page = value; }
    }

    public int CurrentScreen() => _page;

    public void ChangeScreen(int screen, bool animate)
    {
        _page = screen;
        OnPageChanged?.Invoke(screen);
    }
}
