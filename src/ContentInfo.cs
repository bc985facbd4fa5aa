/*
 * Immutable record of a content item's name, id and path, set only by the constructor.
 */
using UnityEngine;

public class ContentInfo
{
    public readonly string name;
    public readonly string id;
    public readonly string path;

    public ContentInfo(string name, string id, string path)
    {
        this.name = name;
        this.id = id;
        this.path = path;
    }
}
