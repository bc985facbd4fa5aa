/*
 * Forwards trigger contacts on this collider to the parent unit's behaviour state, both on entry
 * and on every stay frame. Solid collisions are only logged.
 */
using UnityEngine;

using Call911.Police;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Behaviour;

public class PoliceCollider : MonoBehaviour {

	PoliceBehaviourComponent policeBehaviour;

	// Use this for initialization
	void Start () {
		// The behaviour component is looked up on the parent, so this collider must sit on a
		// direct child of the unit.
		policeBehaviour = transform.parent.GetComponent<PoliceBehaviourComponent>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnCollisionEnter(Collision col) {
		Debug.Log("OnCollisionEnter POLICE BASE " + gameObject.name + " COLLIDE WITH: " + col.gameObject.name);
	}

	void OnTriggerEnter(Collider other) {
		if (policeBehaviour.getState() != null) {
			policeBehaviour.getState().collidesWith(other);
		}
	}

	void OnTriggerStay(Collider other) {
		if (policeBehaviour.getState() != null) {
			policeBehaviour.getState().collidesWith(other);
		}
	}
}
