using System;
using System.Collections;
using UnityEngine;
using Pathfinding;
using Call911.General;
using Call911.Managers;
using Call911.Assets;

namespace Call911.Follower
{
	/// <summary>
	/// Moves a unit or a report over the map. This base flies straight; GroundFollower drives
	/// along the roads.
	/// </summary>
	public abstract class BaseFollower : BaseComponent<BaseLivingThing>
	{
		/// <summary>
		/// World units within which a point counts as reached.
		/// </summary>
		private const float NEAR_DISTANCE = 0.1f;

		/// <summary>
		/// The one being chased, or null.
		/// </summary>
		public GroundFollower followedObject;
		/// <summary>
		/// The route line on the map, or null.
		/// </summary>
		public RoadScript pathObject;
		/// <summary>
		/// World units per second of game time.
		/// </summary>
		public float speed;
		/// <summary>
		/// Speed gained per second of game time; set to 0 for a caught runner.
		/// </summary>
		public float acceleration;

		protected IEnumerator MovingCoroutine;
		protected Vector3 target;
		protected Action OnTargetReach;
		/// <summary>
		/// Set by Abort, so a path search still running is thrown away when it completes.
		/// </summary>
		protected bool failOnComplete;

		/// <summary>
		/// Distance to move this frame.
		/// </summary>
		protected float EffectiveSpeed {
			get { return speed * Singleton<GameManager>.instance.getGameTimeDelta (); }
		}

		protected bool IsNearTarget (Vector3 position)
		{
			return Vector3.Distance (transform.position, position) < NEAR_DISTANCE;
		}

		public virtual void GoTo (Vector3 target, Action onTargetReach)
		{
			this.target = target;
			OnTargetReach = onTargetReach;
			if (MovingCoroutine != null) {
				StopCoroutine (MovingCoroutine);
			}
			MovingCoroutine = MoveTo (target);
			StartCoroutine (MovingCoroutine);
		}

		/// <summary>
		/// Goes to the path's last node.
		/// </summary>
		public virtual void GoByPath (Path plannedPath)
		{
			GoTo ((Vector3)plannedPath.path [plannedPath.path.Count - 1].position, OnTargetReach);
		}

		/// <summary>
		/// A two-point line; the follow coroutine keeps its ends on the two units.
		/// </summary>
		public virtual void drawLine ()
		{
			if (pathObject != null) {
				PrefabsDatabase.instance.Despawn (pathObject.gameObject);
			}
			pathObject = Singleton<GameManager>.instance.cityData.GetNewNewPathLine (2);
		}

		protected virtual IEnumerator MoveTo (Vector3 targetPosition)
		{
			while (!IsNearTarget (targetPosition)) {
				transform.position = Vector3.MoveTowards (transform.position, targetPosition, EffectiveSpeed);
				yield return null;
			}
			TargetReached ();
		}

		protected abstract IEnumerator followCourtine ();

		public abstract void follow (GroundFollower followed);

		protected void TargetReached ()
		{
			if (OnTargetReach != null) {
				OnTargetReach ();
			}
		}

		/// <summary>
		/// Stops moving and removes the route line.
		/// </summary>
		public void Abort ()
		{
			failOnComplete = true;
			if (MovingCoroutine != null) {
				StopCoroutine (MovingCoroutine);
				MovingCoroutine = null;
			}
			if (pathObject != null) {
				PrefabsDatabase.instance.Despawn (pathObject.gameObject);
				pathObject = null;
			}
		}
	}
}
