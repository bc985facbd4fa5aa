/*
 * Exposes the object's info, follower and behaviour components as properties. Each one is found
 * with GetComponent on first read and cached in its private field through GetReference.
 */
using Call911.Follower;
using UnityEngine;

namespace Call911.General
{
    public class BaseLivingThing : MonoBehaviour, IActor
    {
        private IInfo info; 
        private BaseFollower follower;
        private IBehaviour behaviour;

        public IInfo Info
        {
            get { return gameObject.GetReference(ref info); }
        }

        public BaseFollower Follower
        {
            get { return gameObject.GetReference(ref follower); }
        }

        public IBehaviour Behaviour
        {
            get { return gameObject.GetReference(ref behaviour); }
        }
    }
}
