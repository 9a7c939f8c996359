/*
 * Enumerations shared across the game: the three worlds, menus, control schemes, hint arrow
 * directions and mobile platforms.
 */
namespace QuavaRa
{
    public enum GameScenes
    {
        Forest,
        /// <summary>
        /// Castle is 1, the value GameManager.WorldIndex returns for it.
        /// </summary>
        Castle,
        Cave
    }

    public enum MenuType
    {
        MainMenu
    }

    public enum ControlType
    {
        Buttons,
        Gestures
    }

    public enum ArrowDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    public enum MobilePlatform
    {
        Unknown,
        Android,
        iOS
    }
}
