/*
 * On start, turns on Google Play Games debug logging, makes it the active Social platform and
 * requests sign-in, logging when the callback runs. It also requests player stats and logs the
 * days since last played, or a warning otherwise.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;

public class GooglePlayGamesComponent : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) =>
        {
            Debug.Log("Google Play Games Service: On Authenticate");
        });

        ((PlayGamesLocalUser)Social.localUser).GetStats((rc, stats) =>
        {
            // Status codes at or below Success count as success here.
            if (rc <= CommonStatusCodes.Success && stats.HasDaysSinceLastPlayed())
            {
                Debug.Log("It has been " + stats.DaysSinceLastPlayed + " days");
            }
            else
            {
                 Debug.LogWarning("Cannot get stats!");
            }
        });

        
    }
}
