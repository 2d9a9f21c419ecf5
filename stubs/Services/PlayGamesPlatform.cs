// Stand-in for Google Play Games' platform (GooglePlayGames, v10 API): there is no Play service
// here; it keeps the configuration and whether it was activated, and Social answers locally.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesClientConfiguration Configuration { get; private set; }

        public static bool Activated { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Configuration = configuration;
        }

        public static void Activate()
        {
            Activated = true;
        }
    }
}
