/*
 * Moves this object in a straight line toward the followed ground unit, one step of EffectiveSpeed
 * per frame. It stops when IsNearTarget reports it close or the target is gone. follow stops any
 * running movement, stores the target, draws the line and starts this loop.
 */
using UnityEngine;
using System.Collections;
using Call911.General;
using Call911.Managers;
using Pathfinding;
using Call911.Assets;


namespace Call911.Follower
{
	public class AirFollower : BaseFollower
	{
		protected override IEnumerator followCourtine()
		{
			while (followedObject != null && !IsNearTarget (followedObject.gameObject.transform.position)) {
				transform.position = Vector3.MoveTowards (transform.position, followedObject.gameObject.transform.position, EffectiveSpeed);
				if (pathObject && followedObject) {
					// Index 1 tracks this object and index 0 the followed unit, so the line spans
					// the gap each frame.
					pathObject.SetPosition (1, transform.position);
					pathObject.SetPosition (0, followedObject.gameObject.transform.position);
				}
				yield return null;
			}	
		}

		public override void follow (GroundFollower runner)
		{
			if (MovingCoroutine != null) {
				StopCoroutine (MovingCoroutine);
			}

			followedObject = runner;
			drawLine ();
			MovingCoroutine = followCourtine ();
			StartCoroutine (MovingCoroutine);
		}
	}
}
