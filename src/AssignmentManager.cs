/*
 * Window whose return button undoes a pending infrastructure choice. It removes the item
 * ManagmentManager holds from the level's infrastructure list, clears the info message and hides
 * the Auto panel if it is shown.
 */
using UnityEngine;
using Call911.Managers;
using UnityEngine.UI;
using Call911.GuiExtension;
using UnityEngine.EventSystems;
using Call911.GUI;

public class AssignmentManager : BaseWindow
{
    public Transform auto;

    void Start()
    {
        transform.Find("Canvas/ReturnButton").GetComponent<Button>().onClick.AddListener(doNotBuyThis);
    }

    public void doNotBuyThis()
    {
        GameManager.instance.levelData.infrastructure.Remove(ManagmentManager.instance.getInfra);
        transform.Find("Canvas/InfoMessage/Text").GetComponent<Text>().text = string.Empty;
        auto = transform.Find("Canvas/Auto");
        if (auto.gameObject.activeSelf) { auto.gameObject.SetActive(false); }

        Debug.Log(GameManager.instance.levelData.infrastructure.Count);
    }
}
