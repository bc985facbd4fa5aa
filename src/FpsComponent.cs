/*
 * Counts frames in Update, and once a second a coroutine shows that count in a label and resets
 * it, so the label reads frames per second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FPSComponent : MonoBehaviour {
    public Text testText1;
    public Text testText2;

    private int count;

    void Start () {
        StartCoroutine(counterFPS());
    }

    IEnumerator counterFPS()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            updateTestUI();
            count = 0;
        }
    }

    void Update()
    {
        count++;
    }

    void OnApplicationQuit()
    {
        this.StopAllCoroutines();
    }

    void updateTestUI()
    {
        testText1.text = count.ToString();
    }
}
