// Stands in for the A* pathfinding plug-in: a small working replacement (graphs, nodes, nearest-node
// queries, and an A* search over node connections run by Seeker).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	// Integer position: world units * 1000.
	public struct Int3
	{
		public int x, y, z;

		public Int3(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static explicit operator Vector3(Int3 i)
		{
			return new Vector3(i.x / 1000f, i.y / 1000f, i.z / 1000f);
		}

		public static explicit operator Int3(Vector3 v)
		{
			return new Int3((int)Math.Round(v.x * 1000f), (int)Math.Round(v.y * 1000f), (int)Math.Round(v.z * 1000f));
		}
	}

	public struct Connection
	{
		public GraphNode node;
		// Same units as Int3, so the straight-line heuristic stays below the real cost.
		public uint cost;
	}

	public struct Progress
	{
		public float progress;
		public string description;

		public Progress(float progress, string description)
		{
			this.progress = progress;
			this.description = description;
		}
	}

	public abstract class GraphNode
	{
		public Int3 position;
		public bool Walkable;

		protected GraphNode(AstarPath astar)
		{
		}
	}

	public class PointNode : GraphNode
	{
		public Connection[] connections;

		public PointNode(AstarPath astar) : base(astar)
		{
		}

		public void SetPosition(Int3 value)
		{
			position = value;
		}
	}

	public struct NNInfoInternal
	{
		public GraphNode node;
		public GraphNode constrainedNode;
		public Vector3 clampedPosition;
		public Vector3 constClampedPosition;

		public NNInfoInternal(GraphNode node)
		{
			this.node = node;
			constrainedNode = null;
			clampedPosition = node != null ? (Vector3)node.position : Vector3.zero;
			constClampedPosition = Vector3.zero;
		}
	}

	public class NNConstraint
	{
		public bool constrainDistance = true;

		public virtual bool Suitable(GraphNode node)
		{
			return node.Walkable;
		}
	}

	public abstract class NavGraph
	{
		public AstarPath active;

		public abstract void GetNodes(Action<GraphNode> action);
		public abstract IEnumerable<Progress> ScanInternal();
		public abstract NNInfoInternal GetNearest(Vector3 position, NNConstraint constraint, GraphNode hint);
		public abstract NNInfoInternal GetNearestForce(Vector3 position, NNConstraint constraint);
	}

	public delegate void OnPathDelegate(Path p);

	public class Path
	{
		// Nodes from the start node to the end node; empty when error is set.
		public List<GraphNode> path = new List<GraphNode>();
		public bool error;
	}

	public class Seeker : MonoBehaviour
	{
		Path latest;

		// Searches at once, but as in the plug-in the callback runs on a later frame, and only for the
		// seeker's latest request (a new request cancels the one still pending).
		public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
		{
			Path p = new Path();
			GraphNode from = Nearest(start);
			GraphNode to = Nearest(end);
			if (from == null || to == null)
			{
				p.error = true;
			}
			else
			{
				Search(p, from, to);
			}
			latest = p;
			StartCoroutine(Deliver(p, callback));
			return p;
		}

		System.Collections.IEnumerator Deliver(Path p, OnPathDelegate callback)
		{
			yield return null;
			if (p == latest)
			{
				callback(p);
			}
		}

		static GraphNode Nearest(Vector3 position)
		{
			GraphNode best = null;
			float bestDist = float.PositiveInfinity;
			foreach (NavGraph graph in AstarPath.active.graphs)
			{
				NNInfoInternal nn = graph.GetNearest(position, new NNConstraint(), null);
				float dist = (nn.constClampedPosition - position).sqrMagnitude;
				if (nn.constrainedNode != null && dist < bestDist)
				{
					best = nn.constrainedNode;
					bestDist = dist;
				}
			}
			return best;
		}

		static double Distance(GraphNode a, GraphNode b)
		{
			double dx = a.position.x - b.position.x, dy = a.position.y - b.position.y, dz = a.position.z - b.position.z;
			return Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}

		static void Search(Path p, GraphNode from, GraphNode to)
		{
			Dictionary<GraphNode, double> cost = new Dictionary<GraphNode, double>();
			Dictionary<GraphNode, GraphNode> parent = new Dictionary<GraphNode, GraphNode>();
			HashSet<GraphNode> closed = new HashSet<GraphNode>();
			PriorityQueue<GraphNode, double> open = new PriorityQueue<GraphNode, double>();
			cost[from] = 0;
			open.Enqueue(from, Distance(from, to));
			while (open.Count > 0)
			{
				GraphNode node = open.Dequeue();
				if (node == to)
				{
					for (; node != null; node = parent.GetValueOrDefault(node))
					{
						p.path.Add(node);
					}
					p.path.Reverse();
					return;
				}
				if (!closed.Add(node) || !(node is PointNode pn) || pn.connections == null)
				{
					continue;
				}
				foreach (Connection c in pn.connections)
				{
					if (c.node == null || !c.node.Walkable || closed.Contains(c.node))
					{
						continue;
					}
					double g = cost[node] + c.cost;
					if (!cost.TryGetValue(c.node, out double old) || g < old)
					{
						cost[c.node] = g;
						parent[c.node] = node;
						open.Enqueue(c.node, g + Distance(c.node, to));
					}
				}
			}
			p.error = true;
		}
	}
}

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	// The graphs Scan builds and Seeker searches.
	public List<Pathfinding.NavGraph> graphs = new List<Pathfinding.NavGraph>();

	public float maxNearestNodeDistance = 100f;

	public float maxNearestNodeDistanceSqr
	{
		get { return maxNearestNodeDistance * maxNearestNodeDistance; }
	}

	void Awake()
	{
		active = this;
	}

	// Runs every graph's ScanInternal to the end.
	public void Scan()
	{
		foreach (Pathfinding.NavGraph graph in graphs)
		{
			graph.active = this;
			foreach (Pathfinding.Progress progress in graph.ScanInternal())
			{
			}
		}
	}
}

namespace Pathfinding.Util
{
	// Only named by `using`; a namespace reaches other assemblies only through a type in it.
	internal static class Marker
	{
	}
}

namespace Pathfinding.Serialization.JsonFx
{
	// Marks a graph class whose serialized fields are opted in one by one; no effect here.
	[AttributeUsage(AttributeTargets.Class)]
	public class JsonOptIn : Attribute
	{
	}
}
