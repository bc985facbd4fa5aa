/*
 * Marks a scene object with its root transform and whether it is a report or a place.
 */
using UnityEngine;

public class ObjectIdentifierComponent : MonoBehaviour {
    public Transform objectRoot;
    public OBJECT_TYPE objectType = OBJECT_TYPE.REPORT;

    public enum OBJECT_TYPE
    {
        REPORT,
        PLACE,       
    } 
}
