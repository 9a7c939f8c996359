namespace QuavaRa.UI
{
    public class MainMenu : Window
    {
    }

    public class LevelSelect : Window
    {
    }
}
