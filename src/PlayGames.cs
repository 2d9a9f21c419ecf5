/*
 * Makes Google Play Games the platform behind Unity's Social API on Start and signs the user in,
 * logging only the result. The static helpers call Social, so they rely on that activation;
 * UnlockAchievement reports 100 percent progress and ignores the outcome.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class PlayGames : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Config();
    }

    void Config()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        SignIn();
    }

    void SignIn()
    {
        Social.localUser.Authenticate(success =>
        {
            Debug.Log("Local User login: " + success);
        });
    }


    public static void UnlockAchievement(string id)
    {
        Social.ReportProgress(id, 100, success => { });
    }

    public static void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }
}
