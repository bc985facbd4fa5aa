namespace Call911.GameLogic
{
	/// <summary>
	/// Someone who takes part in a fight on site (team member, criminal).
	/// </summary>
	public interface Fightable
	{
		OnSiteElementUI getOnSiteElement();
		void takeDamage(Fightable shooter, EquipmentInstance weapon);
		EquipmentInstance getWeapon();
		float getHealthPoints();
		void notifyInjuried();
		void notifyDead();
	}
}
