// Stand-in for Google Play Games' client configuration: there is nothing to configure.
namespace GooglePlayGames.BasicApi;

public class PlayGamesClientConfiguration
{
    public class Builder
    {
        public PlayGamesClientConfiguration Build() => new();
    }
}
