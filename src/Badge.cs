/*
 * Holds the UI references a badge display fills: texts, image and light effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class Badge : MonoBehaviour
{
    public Text title;
    public Text description;
    public Image imageBadge;
    public GameObject lightEffects;
}
