/*
 * The squad member slot on a policeman panel. OnDrop accepts team member tags and branches on
 * where the tag came from: the policeman panel, the squad list or the recruit shop. Every
 * placement goes through dropToSlot. It assigns the member to the squad and to the parent
 * PolicemanPanel, so the panel's equipment slots can check equipment against him and store it.
 */
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

public class PolicemanSlotSquad : Slot {
    //unity inspector variables
    public PoliceSquad squad;

    public override GameObject item {
        get {
            if (transform.childCount > 1) {
                return transform.GetChild(0).gameObject;
            } else {
                return null;
            }
        }
    }

    public override void OnDrop(PointerEventData eventData) {
        // Safty check
        DragableTag dragableTag = Singleton<DragHandeler>.instance.tagBeingDragged;
        // Only objects whose direct base type is TeamMember pass, and only while item reports the
        // slot as empty.
        if (dragableTag && dragableTag.gameLogicObject.GetType().BaseType == typeof(TeamMember) && !item) {

            if (dragableTag.Origin == ManagmentManager.instance.PolicemanPanel) {
                // Dropped from Policeman panel
                dropToSlot(dragableTag, dragableTag.gameLogicObject);
                // A member placed from the panel is removed from the level's unassigned list.
                Singleton<GameManager>.instance.levelData.unassignedPoliceman.Remove(dragableTag.gameLogicObject as TeamMember);

            } else if (dragableTag.Origin == ManagmentManager.instance.SquadList) {
                // Dropped from SquadList
                dropToSlot(dragableTag, dragableTag.gameLogicObject);


                // The member's saved equipment gets fresh tags in the panel's slots. This runs
                // after dropToSlot, so the panel's policeman is already set when assignEquip
                // writes to it.
                if ((dragableTag.gameLogicObject as TeamMember).equipment1 != null) {
                    transform.parent.GetComponent<PolicemanPanel>().equipSlot1.dropToSlot(
                        ManagmentManager.instance.CreateTag((dragableTag.gameLogicObject as TeamMember).equipment1), (dragableTag.gameLogicObject as TeamMember).equipment1);
                }
                if ((dragableTag.gameLogicObject as TeamMember).equipment2 != null) {
                    transform.parent.GetComponent<PolicemanPanel>().equipSlot2.dropToSlot(
                        ManagmentManager.instance.CreateTag((dragableTag.gameLogicObject as TeamMember).equipment2), (dragableTag.gameLogicObject as TeamMember).equipment2);
                }


            } else if (dragableTag.Origin == ManagmentManager.instance.PolicemanRec) {
                // Dropped from shop
                ManagmentManager.instance.confirmPurchase(() => {
                    // Yes/No popup
                    Singleton<PopUpManager>.instance.displayPopUp(
                    Singleton<PopUpManager>.instance.replaceValues("popup.message.recruit", (dragableTag.gameLogicObject as TeamMember).appearance.name, dragableTag.gameLogicObject.price.ToString()), () => {
                        // On PopUp 'yes' button click
                        buyByDrag(dragableTag.gameLogicObject);

                    }, () => {
                        // On PopUp 'cancel' button click
                        ManagmentManager.instance.returnShopMember(dragableTag.gameLogicObject);

                    });
                });

                // The shop tag is destroyed right after the popup is requested, without waiting
                // for the answer. On yes, buyByDrag builds a new member tag; on cancel, the member
                // goes back through returnShopMember.
                Destroy(dragableTag.gameObject);

            }
        }
    }

    public override void buyByDrag(GameLogicObject glo) {

        base.buyByDrag(glo);

        DragableTagPoliceman memberTag = ManagmentManager.instance.createTeamMemberTag(glo as TeamMember);
        dropToSlot(memberTag, glo);

        // A bought member is removed from the level's recruitable list after being placed.
        Singleton<GameManager>.instance.levelData.recruitablePoliceman.Remove(glo as TeamMember);
    }

    public override void dropToSlot(DragableTag dragableTag, GameLogicObject glo) {
        base.dropToSlot(dragableTag, glo);
        squad.assignPoliceman(glo as TeamMember);

        transform.parent.GetComponent<PolicemanPanel>().policeman = glo as TeamMember;
    }

}
