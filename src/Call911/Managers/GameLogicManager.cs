/*
 * Singleton manager whose only working action is quitting the application; starting a map does
 * nothing.
 */
using UnityEngine;
using Call911.General;

namespace Call911.Managers {
	public class GameLogicManager : Singleton<GameLogicManager> {

		public GameLogicManager() {

		}

		protected override void InitializeSingleton() {
		}

		public  void StartGameOnMap(string mapName) {

		}

		public void QuitGame() {
			Application.Quit();
		}

	}
}
