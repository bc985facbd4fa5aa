/*
 * Each time the panel is enabled, jumps its Animator to the NewCallVanishing state at 100 seconds
 * on layer 0.
 */
using UnityEngine;
using Call911.Managers;

public class NewCallPanelComponent : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<Animator>().PlayInFixedTime("NewCallVanishing", 0, 100);
    }
}
