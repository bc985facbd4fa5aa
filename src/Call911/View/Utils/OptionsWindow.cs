using UnityEngine;
using UnityEngine.UI;
using Call911.Managers;

namespace Call911.View.Utils
{
	/// <summary>
	/// Options window: difficulty buttons (button i is difficulty i + 1), object scale buttons and,
	/// in the landscape window (the path addLangButtons fills), the language buttons.
	/// </summary>
	public class OptionsWindow : MonoBehaviour
	{
		public ScaleUserControl[] scaleButtons;
		public Button[] difficultyButtons;

		void Start ()
		{
			init ();
			if (this == GUIMenuManager.instance.options) {
				GUIMenuManager.instance.GetLanguages ();
			}
		}

		/// <summary>
		/// Marks the buttons of the current settings.
		/// </summary>
		public void init ()
		{
			GUIMenuManager.instance.setDifficultyButton (Preferences.difficulty, this);
			GUIMenuManager.instance.setScaleModeButton (PreferencesEdit.instance.scaleMode, this);
		}
	}
}
