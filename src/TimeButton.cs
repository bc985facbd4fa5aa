/*
 * Button that can stay in a highlighted look. setHightlight copies the highlighted color into the
 * normal color and the target graphic, or restores the fixed color saved in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Call911.General;
using Call911.GUI;

public class TimeButton : UnityEngine.UI.Button {

	bool isHighlighted = false;
	Color colorBackup;
	protected override void Awake(){
		// The unhighlighted color is RGB 153, 147, 217, each divided by 255.
		colorBackup = new Color((float)(153 / 255.0), (float)(147 / 255.0), (float)(217 / 255.0));
	}

	void Update () {
	}

	public override void OnDeselect (UnityEngine.EventSystems.BaseEventData baseData) {
	}

	public void setHightlight(bool highlight){
		isHighlighted = highlight;
		if (highlight) {
			// ColorBlock is a struct, so it is copied, changed and assigned back. The graphic's
			// color is also set directly so the change shows at once.
			var colors = base.colors;
			colors.normalColor = base.colors.highlightedColor;
			base.colors = colors;
			base.targetGraphic.color = base.colors.highlightedColor;
		} else {
			var colors = base.colors;
			colors.normalColor = colorBackup;
			base.colors = colors;
			base.targetGraphic.color = colorBackup;
		}
	}
}
