/*
 * Moves a unit along a path from the Pathfinding Seeker, node by node, with a distance budget per
 * frame, and can chase another GroundFollower along that unit's own path. GoTo starts an
 * asynchronous search from attachedToNode. OnPathSearchComplete acts only in duty or deployment
 * mode, where it stores the path, redraws the line and starts MoveTo. follow first routes to the
 * followed unit's attachedToNode, then walks the rest of that unit's path.
 */
using System;
using System.Collections;
using UnityEngine;
using Pathfinding;
using Call911.Managers;
using Call911.GameLogic;
using Call911.Assets;
using Call911.Police;

namespace Call911.Follower
{
	public class GroundFollower : BaseFollower
	{
		private Seeker seeker;
		private float distToGo;

		private int pathSize;
		public Path myPath;
		public Vector3 attachedToNode;

		public virtual void SetPath(Path p)
		{
			myPath = p;
		}

		
		public override void GoTo (Vector3 target, Action onTargetReach)
		{ // asyncrono generacja path 
			this.target = target;
			OnTargetReach = onTargetReach;

			if (MovingCoroutine != null) {
				StopCoroutine (MovingCoroutine);
			}
				
			seeker = GetComponent<Seeker>();
			failOnComplete = false;
			// The result arrives later in OnPathSearchComplete, and the previous movement
			// coroutine has already been stopped above.
			seeker.StartPath(attachedToNode, target, OnPathSearchComplete);

		}

		public override void GoByPath (Path plannedPath)
		{
			OnPathSearchComplete(plannedPath);
		}

		public override void drawLine ()
		{
			if (BaseObject.GetType () == typeof(PoliceBase)) {
				if (pathObject != null) { 
					PrefabsDatabase.instance.Despawn(pathObject.gameObject);
				}
								
				pathObject = GameManager.instance.cityData.GetNewNewPathLine(myPath.path.Count);
				// Points are written in reverse order, so the last path node gets index 0 and the
				// first node the highest index.
				int i = myPath.path.Count - 1;
				foreach (GraphNode node in myPath.path) {
					pathObject.SetPosition(i, (Vector3)node.position);
					--i;
				}
			}
		}

		private void OnPathSearchComplete(Path p)
		{
			if (GameManager.instance.dutyMode || GameManager.instance.deploymentMode) {
				// Callback 
				if (failOnComplete) {
					Debug.LogWarning ("Had to fail OnPathSearchComplete ");
					return;
				}
			
				SetPath(p);
				drawLine ();

				MovingCoroutine = MoveTo(target);
				StartCoroutine(MovingCoroutine);
			}
		}


		/// <summary>
		/// Moves who toward where by at most by units and returns the unused part. Example: by 5
		/// with distance 3 jumps to where and returns 2; by 2 with distance 3 moves 2 and returns
		/// 0.
		/// </summary>
		private float moveToBy(Transform who, Vector3 where, float by) {
			float dist = Vector3.Distance (who.position, where);
			if (by >= dist) {
				who.position = where;
				return by - dist;
			}
			else {
				who.position = Vector3.MoveTowards (who.position, where, by);
				return 0;
			}			
		}

		protected override IEnumerator MoveTo (Vector3 targetPosition)
		{
			pathSize = myPath.path.Count;

			distToGo = EffectiveSpeed;
			foreach (GraphNode gn in myPath.path) {
				Vector3 pos = (Vector3) gn.position;
				attachedToNode = pos;
				
				while (!IsNearTarget (pos)) {
					distToGo = moveToBy (transform, pos, distToGo);

					if (pathObject != null) {
						pathObject.SetLastPosition(this.transform.position);
					}

					// distToGo carries leftover distance across nodes, so one frame can pass
					// several close nodes. The frame yields, and a fresh EffectiveSpeed budget is
					// granted, only once the budget runs out.
					if (distToGo <= 0.0f) {
						distToGo = EffectiveSpeed;
						
						yield return null;
					}
				}
				if (pathObject != null) {
					pathObject.setRoadSize (pathSize--);
				}
			}

			// When following, one more step goes to the followed unit's current position before
			// TargetReached.
			if (followedObject != null) {
				Debug.LogWarning("need last goto iter...");
				yield return StartCoroutine(moveToStep(followedObject.transform.position));
			}


			TargetReached ();
		}

		private IEnumerator moveToStep(Vector3 pos) {
			attachedToNode = pos;
			while (!IsNearTarget (pos)) {
				distToGo = moveToBy (transform, pos, distToGo);

				if (pathObject != null) {
					pathObject.SetLastPosition(this.transform.position);
				}

				if (distToGo <= 0.0f) {
					distToGo = EffectiveSpeed;

					yield return null;
				}
			}
			if (pathObject != null) {
				pathObject.setRoadSize (pathSize--);
			}

		}


		protected override IEnumerator followCourtine()
		{
			bool found = false;

			foreach (GraphNode gn in followedObject.myPath.path) {
				// Nodes before the first one this unit is near are skipped. From that node on,
				// every remaining node of the followed unit's path is walked.
				if (IsNearTarget ((Vector3) gn.position)) {
					found = true;
				}

				if (found) {
					attachedToNode = (Vector3)gn.position;
					while (followedObject!= null && !IsNearTarget ((Vector3) gn.position)) {
						transform.position = Vector3.MoveTowards (transform.position, (Vector3) gn.position, EffectiveSpeed);
						Debug.Log ("followCourtine iter");
						yield return null;
					}
				}
			}
			Debug.LogWarning ("followCourtine END!");
		}

		public override void follow (GroundFollower followedObject)
		{
			if (MovingCoroutine != null) {
				StopCoroutine (MovingCoroutine);
			}

			this.followedObject = followedObject;
			GoTo (followedObject.attachedToNode, startFollowing);
		}

		private void startFollowing() {
			MovingCoroutine = followCourtine ();
			StartCoroutine (MovingCoroutine);
		}

		internal void setAttached ()
		{
			attachedToNode = this.transform.position;
		}
	}
}
