/*
 * On Awake, optionally hides or destroys its GameObject or moves it to the origin, according to
 * three inspector flags.
 */
using UnityEngine;

public class StartCleaner : MonoBehaviour
{

    public bool hideOnStart = false;
    public bool deleteOnStart = false;
    public bool nullLocation = false;

    void Awake()
    {
        gameObject.SetActive(!hideOnStart);
        if(deleteOnStart)
            Destroy(gameObject);
        if (nullLocation)
            transform.position = Vector3.zero;
    }
}
