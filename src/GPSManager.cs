/*
 * Signs in to Google Play Games when the scene starts. On success it enables the leaderboard
 * button and reports the top score saved on this device; on failure the button stays disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPSManager : MonoBehaviour
{
    public Button btnLeads;

    void Start()
    {
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                btnLeads.interactable = true;


                // Reads the same TopScore preference that GameManager.SetScore writes. The
                // callback ignores whether the report succeeded.
                Social.ReportScore(PlayerPrefs.GetInt("TopScore"), "YOUR_LEADERBOARD_ID", (bool succes) => { });
            }
            else
            {
                btnLeads.interactable = false;
            }
        });


    }
    public void ShowLeaders()
    {
        Social.ShowLeaderboardUI();
    }
}
