/*
 * Provides an IBehaviour for a living thing whose start, stop and event methods do nothing and
 * whose getStateName returns null.
 */
using Call911.General;
using Call911.Managers;

namespace Call911.Behaviour
{
    public class BehaviourComponent : BaseComponent<BaseLivingThing>, IBehaviour
    {
        public void StartLogic()
        {
        }

        public void StopLogic()
        {
        }

        public string getStateName()
        {
            return null;
        }

        private void SubscribeToEvents(GameEvents events)
        {
            
        }

        private void UnSubscribeFromEvents(GameEvents events)
        {

        }
    }
}
