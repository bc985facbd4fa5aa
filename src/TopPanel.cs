using UnityEngine;
using UnityEngine.UI;
using Call911.GUI;

public class TopPanel : MonoBehaviour {
    public NewsTopPanel newsTopPanel;
	public TimeLeft clock;
    public Transform startDutyButton;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Both references must be assigned before this is called.
	/// </summary>
	public void clear(){
		clock.clear ();
        newsTopPanel.clear();
	}
}
