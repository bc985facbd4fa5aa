/*
 * Shows one police squad in the management screen. fillFor binds the squad to this panel and
 * creates tags for its first vehicle and for every member at full health; members below 100 health
 * are sent to injured instead. A double click swaps the number label for an input field, and
 * ending the edit renames the squad. Destroy removes the squad from the manager and renumbers the
 * panels that remain in SquadsGrid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

using Call911.Assets;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;

public class SquadPanel : MonoBehaviour {
    int scrollSpeed = 3;

    Image image;
    public Text warningMessage;
    public Text unitNo;

    public Transform policemanLabels;
    public InputField inputField;

    public ScrollRect squadList;

    bool dragging = false;
    Transform tempLabel = null;

    public PoliceSquad policeSquad;

    // Use this for initialization
    void Start() {
        image = GetComponent<Image>();
        inputField.onEndEdit.AddListener(renameTeam);
        squadList = Singleton<ManagmentManager>.instance.SquadList.GetComponent<ScrollRect>();
    }

    void renameTeam(string newName) {
        // An empty name leaves the code unchanged, but the label is restored either way.
        if (newName != string.Empty) {
            policeSquad.code = newName;
            unitNo.text = newName;
        }

        unitNo.gameObject.SetActive(true);
        inputField.gameObject.SetActive(false);
    }

    void clicked(BaseEventData eventData) {
        // Only a double click opens the rename field; single clicks do nothing.
        if ((eventData as PointerEventData).clickCount == 2) {
            unitNo.gameObject.SetActive(false);
            inputField.gameObject.SetActive(true);
            inputField.Select();
        }
    }

    public bool markRed(string message) {
        image.color = Color.red;
        warningMessage.text = message;

        // Always returns false after marking the panel.
        return false;
    }

    public void unMarkRed() {
        // image is null until Start runs, and only a red panel is reset, to translucent white.
        if (image != null && image.color == Color.red) {
            image.color = new Color32(255, 255, 255, 100);
        }
    }

    public void fillFor(PoliceSquad pSquad) {
        pSquad.squadLabel = this;
        policeSquad = pSquad;

        // Only the first vehicle gets a tag.
        if (pSquad.vehicles.Count != 0) {
            Singleton<ManagmentManager>.instance.assignVehicleToSquad(Singleton<ManagmentManager>.instance.CreateTag(pSquad.vehicles[0]), this);
        }

        if (pSquad.members.Count != 0) {
            // Iterates a copy, so the loop is unaffected if moveToInjured changes pSquad.members.
            foreach (TeamMember squadMember in pSquad.members.ToList()) {
                if (squadMember.fighter.healthPoints < 100f) {
                    squadMember.moveToInjured();
                }
                else {
                    Singleton<ManagmentManager>.instance.assignTeamMemberToSquad(Singleton<ManagmentManager>.instance.createTeamMemberTag(squadMember), policemanLabels, squadMember);
                }
            }
        }
    }

    public virtual void Destroy() {
        Singleton<ManagmentManager>.instance.removeSquad(policeSquad);

        // Destroy is deferred to the end of the frame, so detaching first keeps this panel out of
        // the SquadsGrid loop in updateIdx.
        this.gameObject.transform.SetParent(null);
        GameObject.Destroy(this.gameObject);

        updateIdx();
    }

    void updateIdx() {
        List<SquadPanel> squadPanels = new List<SquadPanel>();

        foreach (Transform squadPanel in Singleton<ManagmentManager>.instance.SquadsGrid) {
            if (squadPanel.GetComponent<SquadPanel>()) {
                squadPanels.Add(squadPanel.GetComponent<SquadPanel>());
            }
        }

        // Squads are renumbered from 1 in the order their panels appear in the grid.
        for (int i = 0; i < squadPanels.Count; i++) {
            int idx = i + 1;
            squadPanels[i].policeSquad.squadNo = idx;
            // Squads with a custom code keep their label; the rest get the localized title with
            // {1} replaced by the number.
            if (squadPanels[i].policeSquad.code == null) {
                squadPanels[i].unitNo.text = LocalizationEditor.LEManager.Get("TeamLabel.Title.UnitNo").Replace("{" + 1 + "}", idx.ToString());
            }
        }
    }
}
