/*
 * Singleton whose initialization hook is empty, so it adds nothing to its base.
 */
using UnityEngine;
using Call911.General;

namespace Call911.Managers
{
    public class EffectsManager : Singleton<EffectsManager>
    {
        protected override void InitializeSingleton()
        {
            //not used atm.
        }
    }
}
