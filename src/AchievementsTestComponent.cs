/*
 * Wires the attached Button so that each click opens the achievements screen of the current
 * platform through Unity's Social API.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

public class AchievementsTestComponent : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        this.GetComponent<Button>().onClick.AddListener(testClick);
    }

    private void testClick()
    {
        Social.ShowAchievementsUI();
    }
}
