/*
 * A scene singleton that holds a camera and cursor texture and reports the platform type. Its
 * Start and initialization hooks do nothing.
 */
using UnityEngine;
using Call911.General;

namespace Call911.Managers
{
    public class InputManager : Singleton<InputManager> {
        public Camera camera;
        public Texture2D cursor;

        private void Start()
        {
            
        }

        protected override void InitializeSingleton()
        {
            
        }
        public bool IsMobile
        {
            get
            {
                return Application.isMobilePlatform;
            }
        }

        public bool IsStandalone
        {
            get
            {
                // True in the editor or web player, or on any platform that is neither a console
                // nor mobile.
                return (Application.isEditor || Application.isWebPlayer || !(Application.isConsolePlatform || Application.isMobilePlatform));
            }
        }
    }
}
