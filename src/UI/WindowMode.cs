namespace QuavaRa.UI
{
    /// <summary>
    /// A popup opens over the open windows; any other mode closes them first.
    /// </summary>
    public enum WindowMode
    {
        Normal,
        Popup
    }
}
