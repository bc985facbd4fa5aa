/*
 * Maps in-game achievement keys to mobile platform achievement IDs and reads achievement progress
 * through Unity's Social API. Callers look up a platform ID in the dictionary and pass it to
 * getGameCenterAchievementProgress.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;


public abstract class AchievementsHelper {

    /// <summary>
    /// Keys are the in-game achievement names; values are the IDs passed to the social platform, so
    /// a missing key throws on lookup.
    /// </summary>
    public static Dictionary<string, string> toMobileAchievementID = new Dictionary<string, string>()
    {
        {"achiv_field", "<ACHIEVEMENT_ID_FIELD>"},
        {"achiv_heart", "<ACHIEVEMENT_ID_HEART>"},
        {"achiv_valor", "<ACHIEVEMENT_ID_VALOR>"},
        {"achiv_meritorius", "<ACHIEVEMENT_ID_MERITORIUS>"},
        {"achiv_community", "<ACHIEVEMENT_ID_COMMUNITY>"},
        {"achiv_lifesaving", "<ACHIEVEMENT_ID_LIFESAVING>"},
        {"achiv_driving", "<ACHIEVEMENT_ID_DRIVING>"},
        {"achiv_tactical", "<ACHIEVEMENT_ID_TACTICAL>"},
        {"achiv_advanced", "<ACHIEVEMENT_ID_ADVANCED>"},
        {"achiv_sacrefice", "<ACHIEVEMENT_ID_SACREFICE>"},
        {"achiv_honor", "<ACHIEVEMENT_ID_HONOR>"},
        {"achiv_smile", "<ACHIEVEMENT_ID_SMILE>"},
        {"achiv_meds", "<ACHIEVEMENT_ID_MEDS>"},
        {"achiv_fires", "<ACHIEVEMENT_ID_FIRES>"},
        {"achiv_intern", "<ACHIEVEMENT_ID_INTERN>"}
    };

    public static double getGameCenterAchievementProgress(string ID)
    {
        // Stays 0 unless the callback below has already set it by the time the method returns.
        double progress = 0;

        // The callback scans the loaded achievements and copies percentCompleted from the first
        // one whose id equals ID, writing into the captured local.
        Social.LoadAchievements(achievements =>
        {
            if (achievements.Length > 0){
                foreach (UnityEngine.SocialPlatforms.IAchievement achiv in achievements)
                {
                    if (achiv.id == ID)
                    {
                        progress = achiv.percentCompleted;
                        break;
                    }
                }
            }
        });
        return progress;
    }
}
