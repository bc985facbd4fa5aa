/*
 * Builds a road graph for the Pathfinding library from city data. ScanInternal creates one
 * PointNode per way node and links each to its valid neighbours with their costs. It places each
 * node by scaling longitude and latitude offsets from the map's minimum corner. Nearest-node
 * queries are answered by a linear scan over all nodes. If no city data was assigned, ScanInternal
 * loads a map itself before building.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.Serialization.JsonFx;
using Pathfinding.Util;

[JsonOptIn]
public class RoadGraph : NavGraph
{
    /// <summary>
    /// Indexed by way node id, so a connection finds its node through nodes[to.id].
    /// </summary>
    public PointNode[] nodes;

    public int nodeCount;

    public CityData cityData;

    public RoadGraph()
    {
    }

    public override void GetNodes(System.Action<GraphNode> action)
    {
    }

    /** Scans the graph, should emit OnRecalculatedAll and OnRecalculatedTiles events and go through methods as usual */
    public override IEnumerable<Progress> ScanInternal()
    {
        if (cityData == null)
        {
            Debug.LogError("No city data! should fail!");
            cityData = new CityData();
            cityData.LoadMapOpt();
        }
        nodes = new PointNode[cityData.wayNodes.Length];
        nodeCount = cityData.wayNodes.Length;

        // assign nodes array
        int i = 0;
        // Every slot is filled before linking, so a connection can point at a node that has not
        // been visited yet.
        while (i < nodeCount)
        {
            if (nodes[i] == null)
            {
                nodes[i] = new PointNode(active);
            }
            i++;
        }


        // Scan the rest of the graph
        foreach (WayNode wn in cityData.wayNodes)
        {
            if (wn == null)
            {
                Debug.Log("null waynode? ");
                continue;
            }
            PointNode pn = nodes[wn.id];
                // set the new neighbours of the point node linking to other point nodes
                int tmpCount = 0;
                // A null neighbours list is logged and read as no connections.
                if (wn.neighbours == null)
                {
                    Debug.Log("null neighbours? "+wn.id);
                    wn.neighbours = new List<WayConnection>();
                }
                // Two passes with the same skip rules: the first counts usable neighbours to size
                // the array, and the second fills it, so every slot gets a value.
                foreach (WayConnection neighbout in wn.neighbours)
                {

                    if (neighbout == null || neighbout.to == null)
                    {
                        Debug.Log("null to? ");
                        continue;
                    }
                    if (neighbout.to.id >= nodeCount)
                    {
                        Debug.Log("incorrect to id!! " + neighbout.to.id);
                        continue;
                    }
                    tmpCount++;
                }


                int numConnections = tmpCount;

                Connection[] connections = new Connection[numConnections];
                uint[] connectionCosts = new uint[numConnections];
                tmpCount = 0;

                foreach (WayConnection neighbout in wn.neighbours)
                {
                    if (neighbout == null)
                    {
                        Debug.Log("null neighbour? ");
                        continue;
                    }


                    if (neighbout.to == null)
                    {
                        Debug.Log("null to? ");
                        continue;
                    }

                    if (neighbout.to.id >= nodeCount)
                    {
                        Debug.Log("incorrecto to id!! "+neighbout.to.id);
                        continue;
                    }



                    connections[tmpCount].node = nodes[neighbout.to.id];
                    connections[tmpCount].cost = neighbout.cost;
                    tmpCount++;
                }
                pn.connections = connections;

                pn.Walkable = true;

                // Each offset from the minimum corner is multiplied by its axis factor and then by
                // 1000 into integer units. For example, lon - xmin = 0.01 with lonFactor 500 gives
                // x = 5000. Latitude goes to y, and z stays 0.
                pn.SetPosition(new Int3((int)((wn.lon - cityData.xmin) * cityData.lonFactor * 1000d), (int)((wn.lat - cityData.ymin) * cityData.latFactor * 1000d), 0));
        }
        yield return new Progress(1f, "done");

        Debug.Log("Done creating Road Graph! ");
    }

    /** Finds the nearest node to a position using the specified contraint. */
    public override NNInfoInternal GetNearest(Vector3 position, NNConstraint constraint, GraphNode hint)
    {

        return GetNearestForce(position, constraint);
    }

    public override NNInfoInternal GetNearestForce(Vector3 position, NNConstraint constraint)
    {

        if (nodes == null)
        {
            // Returns an empty result until a scan has created nodes.
            return new NNInfoInternal();
        }

        // The distance limit applies only for a constraint with constrainDistance set, and it is
        // compared as a square.
        float maxDistSqr = constraint != null && constraint.constrainDistance ? AstarPath.active.maxNearestNodeDistanceSqr : float.PositiveInfinity;

        float minDist = float.PositiveInfinity;
        GraphNode minNode = null;
        float minConstDist = float.PositiveInfinity;
        GraphNode minConstNode = null;
        for(int i=0;i<nodeCount;i++)
        {
            PointNode node = nodes[i];


            if (node == null)
            {
                continue;
            }
            // Squared distances sort the same way as real distances and avoid a square root.
            float dist = (position - (Vector3)node.position).sqrMagnitude;

            if (dist < minDist)
            {
                minDist = dist;
                minNode = node;
            }

            // With a null constraint every node passes, so minConstNode is the nearest of all.
            if (dist < minConstDist && (constraint == null || (dist < maxDistSqr && constraint.Suitable(node))))
            {
                minConstDist = dist;
                minConstNode = node;
            }

        }
        NNInfoInternal nnInfo = new NNInfoInternal(minNode);

        nnInfo.constrainedNode = minConstNode;

        // When no node passes the constraint, the overall nearest is used, so a graph with any
        // nodes never returns a null constrained node.
        if (minConstNode != null)
        {
            nnInfo.constClampedPosition = (Vector3)minConstNode.position;
        }
        else if (minNode != null)
        {
            nnInfo.constrainedNode = minNode;
            nnInfo.constClampedPosition = (Vector3)minNode.position;
        }
        return nnInfo;
    }

}
