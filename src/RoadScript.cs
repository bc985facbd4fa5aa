/*
 * Wraps a LineRenderer that draws a road. setRoadSize must run first to set the vertex count that
 * SetLastPosition relies on, and writing vertex 0 also moves the lineEnding marker.
 */
using UnityEngine;

public class RoadScript : MonoBehaviour
{

    public LineRenderer line;
    protected int size = 0;

    public Transform lineEnding;

    public virtual void setRoadSize(int size)
    {
        this.size = size;
        line.SetVertexCount(size);
    }

    public virtual void SetLastPosition(Vector3 pos)
    {
        line.SetPosition(size - 1, pos);
    }

    public virtual void SetPosition(int idx, Vector3 pos)
    {
        if(idx == 0)
        {
            lineEnding.position = pos;
        }
        line.SetPosition(idx, pos);
    }
}
