/*
 * Switches which panel is shown: expandPanel hides the active panel and shows the requested one,
 * clearing the switcher's selection first; Awake starts with vehiclePanel as active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonsPostions : MonoBehaviour
{
    public GameObject vehiclePanel;
    public GameObject ActivePanel;
    public LayoutsSwitchComponent switcher;
    

    void Awake()
    {
		ActivePanel = vehiclePanel;
    }

    public void expandPanel(GameObject expandingPanel)
    {
		if(expandingPanel != ActivePanel)
		{
			if(switcher)
				switcher.deselectAll();
			
        	ActivePanel.SetActive(false);
			ActivePanel = expandingPanel;
        	expandingPanel.SetActive(true);
		}
        
    }

}
