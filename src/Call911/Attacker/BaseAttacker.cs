/*
 * Gives a living thing attack and stop-attack methods, both of which do nothing when called.
 */
using Call911.General;
using UnityEngine;

namespace Call911.Attacker
{
    public class BaseAttacker : BaseComponent<BaseLivingThing>, IAttacker
    {
        public void Attack(IActor target)
        {
        }

        public void StopAttack()
        {
        }
    }
}
