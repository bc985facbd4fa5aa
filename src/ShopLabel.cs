/*
 * A shop row whose Buy button charges the player and calls buyThisType on the object read from the
 * DragableTag under its 'Slot' child.
 */
using Call911.Managers;
using Call911.GameLogic;
using UnityEngine;
using UnityEngine.UI;
using Call911.General;

public class ShopLabel : MonoBehaviour {

    public GameLogicObject gameLogicObject;

    void Start() {
        Transform inner = transform.Find("Slot").GetChild(0);

        transform.Find("Buy").GetComponent<Button>().onClick.AddListener(buyThis);

        gameLogicObject = inner.GetComponent<DragableTag>().gameLogicObject;
    }

    void buyThis() {
        // check if we have money first
        if (Singleton<ManagmentManager>.instance.canBuy(gameLogicObject)) {
            Singleton<ManagmentManager>.instance.subtractAmount(gameLogicObject.price);

            gameLogicObject.buyThisType();

            // Team member rows are removed after one purchase. Other rows stay, so their item can
            // be bought again.
            if(gameLogicObject.GetType().IsSubclassOf(typeof(TeamMember))) {
                Destroy(gameObject);
            }
        }

    }

}
