/*
 * Map object holding its infrastructure, pin and icon. setSprite copies the managed infrastructure
 * type's icon.
 */
using UnityEngine;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Police;
using Call911.General;

public class ObjectBase : MonoBehaviour
{
	public InfrastructureInst infrastructure;

	public SpriteRenderer icon;
	public Transform pin;

	public void setSprite ()
	{
		icon.sprite = ManagmentManager.instance.getInfra.ofType.icon;
	}
}
