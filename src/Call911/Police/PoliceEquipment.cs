/*
 * Component on a PoliceBase whose AddItem and RemoveItem have empty bodies.
 */
using UnityEngine;
using Call911.General;

namespace Call911.Police
{
	public class PoliceEquipment : BaseComponent<PoliceBase>
	{	
		public void AddItem()
		{
			
		}
		
		public void RemoveItem()
		{
			
		}
	}
}
