using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using Call911.Managers;
using Call911.Assets;
using Call911.General;

using UnityEngine;
namespace Call911.GameLogic
{

	/// <summary>
	/// Team member.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(Medic))]
	[XmlInclude(typeof(Fireman))]
	[XmlInclude(typeof(Policeman))]
	public class TeamMember: GameLogicObject, Fightable, IOnSiteElement
	{
		/// <summary>
		/// Used by the tooltip to turn missing health into days of recovery; zero here would divide
		/// by zero there.
		/// </summary>
		[XmlIgnore]
		public static int hpRecoveryPerDuty = 10;
		/// <summary>
		/// For serialization
		/// </summary>
		public TeamMember(){
			// Recruitment price for the shop; subclasses keep it because they only set type,
			// skills and looks.
			price = 2000;
		}
	
		/// <summary>
		/// Returns value from 0 to 1. 1 - 100%negated
		/// data are based on current equipment
		/// </summary>
		internal float getFireResistance ()
		{
			// Checked from strongest to weakest, so a fire suit wins even when a fire mask is also
			// equipped.
			if (hasFireSuit ())
				return 1f;
			else if (hasEquipment ("e_firemask"))
				return 0.8f;
			else if (type == "fire") 
				return 0.5f;
			else
				return 0.25f;
		}

		public EquipmentInstance equipment1, equipment2;
		/// <summary>
		/// Current force which this member is assigned to
		/// </summary>
		[NonSerialized]
		[XmlIgnore]
		public PoliceSquad assignedTo;
		/// <summary>
		/// Base salary
		/// </summary>
		public int salary = 200;
		/// <summary>
		/// Experience points, every 1000 points give a rank
		/// </summary>
		public float experience;
		/// <summary>
		/// A member skill which gives driving skill
		/// </summary>
		public float drivingSkill;
		/// <summary>
		/// A member skill which contains details about shooting
		/// </summary>
		public Fighter fighter;
		/// <summary>
		/// Personal face
		/// </summary>
		public PersonDetails appearance = new PersonDetails ();
		/// <summary>
		/// Could be police, fire, medical.
		/// </summary>
		[XmlIgnore]
		public string type;
		/// <summary>
		/// First Aid - added by serialization, to allow it to XML
		/// </summary>
		public float firstaid;
		/// <summary>
		/// The skill.
		/// </summary>
		public float skill;
		/// <summary>
		/// Behaviour on site, not serialized
		/// </summary>
		[NonSerialized]
		[XmlIgnore]
		private MemberBehavior behavior = new MemberBehavior ();
		
		/// <summary>
		/// Gets salary in dolar
		/// </summary>
		public int getSalary ()
		{
			// Rank raises pay by one sixth of base per rank, e.g. base 200 at rank 3 gives
			// 200*(0.5+1) = 300, and rank 6 doubles it to 400.
			return (int)(salary*(((float)appearance.rank)/6f + 1f));
		}

		/// <summary>
		/// Makes this injured
		/// </summary>
		internal void moveToInjured ()
		{
			// Leaves the squad before returning to resources, so the member is never in both at
			// once.
			unassignThis ();
			Singleton<ManagmentManager>.instance.returnMemberToResources (this);
		}

		/// <summary>
		/// Increments experience,
		/// can assign a new level 
		/// </summary>
		public void addExperience (float points)	
		{
			experience += points;
			var oldRank = appearance.rank;
			// Rank is recomputed from total experience each time, e.g. 3500 points gives rank 3;
			// it is capped at 6 below.
			appearance.rank = (int)(experience / 1000);
			if (appearance.rank > 6)
				appearance.rank = 6;
			// Only a change of rank records an event, so small gains within a rank stay silent.
			if (oldRank != appearance.rank) {
				Singleton<GameManager>.instance.levelData.statistics.addTeamMemberEvent (this, TeamMemberEvent.TeamMemberEventType.NEW_LEVEL);
				if(appearance.rank == 6){
					Singleton<AchievementManager>.instance.unlockAchievement("achiv_advanced");
				}
			}

		}
		public void unassignThis ()
		{
			// Throws if the member is not assigned, since assignedTo is not checked for null.
			assignedTo.unassignPoliceman (this);
		}

		/// <summary>
		/// Assigns equipment, removed physics from it
		/// </summary>
		/// <param name="equip">The equipment.</param>
		public void assignEquipmentToMember (EquipmentInstance equip)
		{
			equip.assignedToPoliceman = this;
		}

		/// <summary>
		/// Unassing and delete object which represents equipment in explicite vehicle
		/// </summary>
		/// <param name="equip">The equipment</param>
		public void unassingEquipmentFromPoliceman (EquipmentInstance equip)
		{
			equip.assignedToPoliceman = null;
			if (equip == this.equipment1)
				this.equipment1 = null;
			else if (equip == this.equipment2)
				this.equipment2 = null;
		}

		internal bool hasEquipment (string typeId)
		{
			// Equipment slots can be empty; both are checked by type id, so either slot counts.
			return  ((equipment1 != null) && (equipment1.ofTypeId.Equals (typeId))) || ((equipment2 != null) && equipment2.ofTypeId.Equals (typeId));
		}



		/// <summary>
		/// If this member can go to duty/assign to police squad.
		/// </summary>
		public bool canWork ()
		{
			//if no greater than 50% HP	
			if (fighter.healthPoints < 50)
				return false;	
			return true;
		}
		/// <summary>
		/// Apply demage to this member, the bullet may be stopped by the armour of the squad's first vehicle
		/// </summary>
		/// <param name="shooter">Shooter.</param>
		public void takeDamage (Fightable shooter,EquipmentInstance weapon)
		{
			behavior.attackedBy (shooter);
			// Armour of the squad's first vehicle is read as a chance from 0 to 1 to block the
			// hit; the attacker is still noted before this roll, so a blocked shot still draws a
			// response.
			if (UnityEngine.Random.value < assignedTo.vehicles [0].ofType.armour)
				return;//stopped by armour
			fighter.takeDamage (shooter,weapon);
		}
		public MemberBehavior getBehavior(){
			// Behavior is excluded from serialization, so a loaded member can arrive without one;
			// it is rebuilt here and linked back.
			if(behavior==null){
				Debug.LogError("NULL BEHAVIOR!");
				behavior = new MemberBehavior ();
				behavior.member = this;
			}
			return behavior;
		}



		/// <summary>
		/// Returns the name of team member.
		/// </summary>
		/// <value>Text</value>
		public string getText ()
		{
			string text = getTooltip ();
			if( behavior.state ==  MemberBehavior.MemberState.FIGHTING)
				text += "\n" + LocalizationEditor.LEManager.Get("unitstatus.FIGHT")+"!";
			else
			if (behavior.workTarget != null)
				text += "\n" + LocalizationEditor.LEManager.Get("ee.nowresolving").Replace ("{1}",behavior.workTarget.getName());
			return text;
		}

		
		/// <summary>
		/// Called when it is shot by target.
		/// </summary>
		public void notifyIsShotAtBy (Fightable target)
		{
			getBehavior().attackedBy (target);
		}

		public void shootAt (Fightable target)
		{
			fighter.shootAt (target);
		}


		public float getHealthPoints ()
		{
			return fighter.healthPoints;
		}

		#region KILel

		public void notifyInjuried ()
		{
			makeInjuried ();
		}
		public void notifyDead(){
			notifyInjuried();
		}

		/// <summary>
		/// Removes team member from squad, adds it to unassigned members and leaves an injured person on site
		/// </summary>
		private void makeInjuried ()
		{
		// Injury and death both end up here, and moving to injured can call back into this method;
		// the membership check stops the second run.
		if (!assignedTo.members.Contains(this)) {
				Debug.LogWarning("Not assigned anymore - not doing");
				return; // recursion fix

			}

			// The radio call and the report use the scene before the member is unassigned, while
			// the behavior still refers to the current site.
			behavior.tellOnRadio ("officerdown", 5, true, string.Empty, true);

			//leave report about injuried
			behavior.scene.reportInstance.addReportEntry (LocalizationEditor.LEManager.Get ("afterActionReport.injured_on_duty").Replace ("{1}", appearance.name));

			//unassign this policeman
			//put it into injuried
			moveToInjured ();

			// Duplicates are avoided in case returning to resources already added the member.
			if (!Singleton<GameManager>.instance.levelData.unassignedPoliceman.Contains(this))	{
				Singleton<GameManager>.instance.levelData.unassignedPoliceman.Add(this);
			}
			Singleton<GameManager>.instance.levelData.statistics.addTeamMemberEvent (this, TeamMemberEvent.TeamMemberEventType.HEAVILY_INJURED);
			//create injuried and leave behind sprite
			behavior.leaveReport ();
			String tempName = this.appearance.name;
			// The injured person shares this fighter object, so its health changes act on the same
			// data as the member.
			Injuried injuried = new Injuried (behavior.scene, this.appearance);
			injuried.fighter = fighter;
			injuried.setHealthPoints (getHealthPoints ());
			// Arguments are given high then low; the result is a loss of health between 0.05 and
			// 0.5 per step.
			injuried.hpChange = UnityEngine.Random.Range(-0.05f,-0.5f);
			injuried.whatWasIt = this;
			behavior.scene.addElement (tempName, injuried);
		}

		public OnSiteElementUI getOnSiteElement()
		{
			return fighter.fightIcon;
		}


		public OnSiteElementUI getFightingElem ()
		{
			if (behavior.shootTarget != null)
				return behavior.shootTarget.getOnSiteElement();
			return null;
		}

		#endregion

		#region Get Scene info
		/// <summary>
		/// Gets the related elem. the element (fire / accident) of this member, which is currently working on
		/// </summary>
		/// <returns>The related elem.</returns>
		public OnSiteElementUI getRelatedElem ()
		{
			// Null behavior is possible after deserialization; getBehavior rebuilds it before the
			// work target is read.
			if (getBehavior () != null && getBehavior().workTarget != null && getBehavior().workTarget.iconObject != null )				
				return getBehavior ().workTarget.iconObject;
			return null;
		}
		#endregion


		#region Shop item interface

		/// <summary>
		/// Gets a value indicating whether this <see cref="Call911.GameLogic.TeamMember"/> has vest.
		/// </summary>
		/// <value><c>true</c> if has vest; otherwise, <c>false</c>.</value>
		public bool hasVest ()
		{
			return this.hasEquipment ("e_vest");
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Call911.GameLogic.TeamMember"/> has fire suit.
		/// </summary>
		/// <value><c>true</c> if has fire suit; otherwise, <c>false</c>.</value>
		public bool hasFireSuit ()
		{
			return this.hasEquipment ("e_firesuit");
		}

		#endregion

		#region Shop item interface
		/// <summary>
		/// Moves the recruit from the recruitable list into the unassigned members.
		/// </summary>
		public override void buyThisType ()
		{
			Singleton<ManagmentManager>.instance.addUnassignedMember (this);
			Singleton<GameManager>.instance.levelData.recruitablePoliceman.Remove (this);
		}
		#endregion
		/// <summary>
		/// Gets the buff from equipped items, categories are "mobile", "drill", "tactical", "firefighting" (allows both 911.LIVING_FIRE & 911.FIRE), "injured", "injured.heavy"  
		/// </summary>
		/// <param name="code">Code. LIVING_FIRE specialties (wildfires) should return positive result in CRIMINAL and FIRE codes</param>
		internal float getBuffFor(string code){
			// Each slot whose bonus text appears in the code adds 0.5, so two matching items give
			// 1.0 before any skill is added.
			float value = 0f;
			value += getBuffFrom (this.equipment1, code);
			value += getBuffFrom (this.equipment2, code); 
			// Matching is by substring, so "INJURED.HEAVY" also collects first aid.
			if(code.Contains("INJURED"))
				value += this.firstaid;
			if (code.Contains ("TECH")) {
				value += this.skill;
				//tech - debris removal / hazmat resolving only
			}
			return value;
		}

		/// <summary>
		/// Gets the buff from specific item
		/// </summary>
		/// <param name="equipment">Equipment.</param>
		/// <param name="code">Code category</param>
		private float getBuffFrom (EquipmentInstance equipment, string code)
		{
			// The bonus is matched as a substring of the code, so a bonus of "FIRE" also matches
			// "LIVING_FIRE".
			if (equipment != null && code.Contains (equipment.ofType.bonus))
				return 0.5f; // can give 50% more
			else
				return 0; 
		}

		public override string getName ()
		{
			string text =  appearance.name;

			return text;
		}

		/// <summary>
		/// Gets the first equipped weapon, or null
		/// </summary>
		public EquipmentInstance getWeapon ()
		{
			if (equipment1 != null && equipment1.isWeapon ())
				return equipment1;
			if (equipment2 != null && equipment2.isWeapon ())
				return equipment2;
			return null;
		}

		public void tryToResolve (EventElement eventElement)
		{
			getBehavior ().tryToResolve (eventElement);
		}

		/// <summary>
		/// Makes more detailed localizeable tooltip
		/// </summary>
		/// <returns>The tooltip.</returns>
		public override string getTooltip ()
		{
			string text = string.Empty;
			text = (this.appearance.name.ToUpper () + "\n");
			// Recovery days are shown only outside duty, e.g. 65 HP at 10 per duty gives
			// ceil(35/10) = 4 days.
			if (fighter.healthPoints < 100 && !Singleton<GameManager>.instance.dutyMode) {
				int days = (int)Math.Ceiling((double)(100f - fighter.healthPoints) / (double)hpRecoveryPerDuty);
				text += ("\n" + LocalizationEditor.LEManager.Get ("memberPanel_injured").Replace ("{1}", days.ToString () ) + "\n");
			}
			if (fighter.healthPoints < 100)
				text += "\n" + LocalizationEditor.LEManager.GetLocString ("Management.TMemberLabel.Health").Replace ("{1}", "" + (int)fighter.healthPoints);
			if (fighter.marksmanship > 0)
				text += "\n" + LocalizationEditor.LEManager.GetLocString ("Management.TMemberLabel.Marksmanship").Replace ("{1}", "" + (int)(fighter.marksmanship * 100f));
			if (!Singleton<GameManager>.instance.dutyMode) {
				text += "\n" + LocalizationEditor.LEManager.GetLocString ("Management.TMemberLabel.Driving").Replace ("{1}", "" + (int)(drivingSkill * 100f));
				text += displayEfficiencies();
				text += "\n" + LocalizationEditor.LEManager.GetLocString ("Management.TMemberLabel.Salary").Replace ("{1}", "" + getSalary());
			}
			return text;
		}

		private string displayEfficiencies(){
			// Efficiencies of zero or less are left out, so an empty section shows only its
			// heading.
			string text = "\n\n" + LocalizationEditor.LEManager.GetLocString ("Management.TMemberLabel.Performance") +"\n";
			text += getEffFor ("CRIMINAL");
			text += getEffFor ("INJURED");
			text += getEffFor ("INJURED.HEAVY");
			text += getEffFor ("FIRE");
			text += getEffFor ("TECH");
			return text;
		}

		private string getEffFor(string code){
			float val = this.behavior.getEfficiencyFor (code); 
			if (val > 0)
				return LocalizationEditor.LEManager.GetLocString ("eff."+code).Replace("{1}",val.ToString("n2"))+"\n";
			else
				return string.Empty;
		}
	}
}
