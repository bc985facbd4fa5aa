/*
 * A singleton whose only member is an empty initialization hook.
 */
using UnityEngine;
using UnityEngine.Events;
using Call911.General;

namespace Call911.Managers
{
    public class NotificationManager : Singleton<NotificationManager>
    {
        protected override void InitializeSingleton()
        {
            
        }
    }
}
