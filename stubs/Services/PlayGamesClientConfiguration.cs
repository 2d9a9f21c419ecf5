// Stand-in for Google Play Games' client configuration (GooglePlayGames.BasicApi, v10 API): the
// default configuration, built with no options.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
