/*
 * Singleton for the in-game GUI. On initialization it calls Initialize on every active child
 * component that implements IInitializable. hideHUD and showHUD switch all gameHUD objects
 * together, and isHidden records which of the two ran last.
 */
using UnityEngine;
using Call911.General;

namespace Call911.Managers
{
    public class GUIGameManager : Singleton<GUIGameManager>
    {
        public GameObject[] gameHUD;
        public bool isHidden;
	
        // Use this for initialization
        void Start()
        {
            transform.position = Vector3.zero;	
        }

        protected override void InitializeSingleton()
        {
            IInitializable[] menues = GetComponentsInChildren<IInitializable>();

            foreach (IInitializable m in menues)
            {
                m.Initialize();
            }
        }

        public void hideHUD()
        {
            foreach(GameObject g in gameHUD)
            {
                g.SetActive(false);
            }
            isHidden = true;
        }

        public void showHUD()
        {
            foreach (GameObject g in gameHUD)
            {
                g.SetActive(true);
            }
            isHidden = false;
        }
    }
}
