using UnityEngine;
using UnityEngine.UI;
using Call911.Managers;
using Call911.General;

/// <summary>
/// Infrastructure tag whose icon is its own Image and not a child's.
/// </summary>
public class DragableTagInfrastructure : DragableTag
{

	public GameObject UIRootManagement;
	public Transform UIRootAssignment;

	public GameObject cityData;

	// Use this for initialization
	void Start()
	{
		// Found by name, so renaming that object breaks this lookup.
		UIRootManagement = GameObject.Find("UIRoot (Management)");
		UIRootAssignment = ManagmentManager.instance.UIRootAssignment;
	}

	public void changeUI()
	{
		ManagmentManager.instance.UIRootAssignment.GetComponent<AssignmentManager>().Show();
		UIRootManagement.GetComponent<ManagmentManager>().Hide();
	}

    public override void SetIconSprite(Sprite sprite)
    {
        this.GetComponent<Image>().sprite = sprite;
    }
}
