/*
 * Builds and serves the game's catalogues of infrastructure, equipment and police vehicle types,
 * along with fixed lists of conversation ids and per-map localized names. When the singleton
 * initializes, it sets the thread culture to invariant and fills the three dictionaries.
 * Infrastructure and equipment come from hardcoded values, and vehicles come from an XML text
 * resource. The unlock lists start from the current level's buyable ids and add extra ids when the
 * DLC checks succeed. The id lookups index the dictionaries directly, so they read whatever
 * loadAllTypes stored.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Linq;
using Pathfinding.Util;
using Call911.GameLogic;
using TouchScript.Examples;
using Call911.General;
using Assets.Scripts.General;
using System;
using Call911.Globals;
using System.Threading;
using System.Globalization;
using Call911.Managers;

public class GameContent : Singleton<GameContent> {

	/// <summary>
	/// Null until groupConversations runs, which happens at the latest on the first call to the
	/// matching getter.
	/// </summary>
	private List<string> generableConv;
	private List<string> generableOnceConv;
	public NiceDictionary<string, EquipmentType> allTypeEquipent = new NiceDictionary<string, EquipmentType>();
	public NiceDictionary<string, PoliceVehicleType> allTypeVehicle = new NiceDictionary<string, PoliceVehicleType>();
	public NiceDictionary<string, InfrastructureType> allTypeInfrastructure = new NiceDictionary<string, InfrastructureType>();

	public GameContent() {

	}

	/// <summary>
	/// Only creates the two empty lists. It must run before checkCallTypeInPath, which adds to
	/// them.
	/// </summary>
	public void groupConversations() {

		Debug.Log("checking conversations folders");
		generableConv = new List<string>();
		generableOnceConv = new List<string>();
	}

	/// <summary>
	/// Reads &lt;path&gt;/&lt;id&gt;.xml, moves to the first conversation element and tests its
	/// elementProperties attribute. The generableonce test has to come first, because
	/// "type=generableonce" also contains "type=generable" and would otherwise land in the
	/// generable list.
	/// </summary>
	private void checkCallTypeInPath(string path, string id) {
		Debug.Log("checking call id :"+id+"at path: "+path);
		XmlTextReader xmlReader = new XmlTextReader(path+"/"+id+".xml");
		xmlReader.XmlResolver = null;
		xmlReader.ReadToFollowing("conversation");
		xmlReader.MoveToAttribute("elementProperties");
		if(xmlReader.Value.Contains("type=generableonce")) {
			generableOnceConv.Add(id);
			Debug.LogWarning("Call added to generableonce: "+id+" path: "+path);
		} else if(xmlReader.Value.Contains("type=generable")) {
			generableConv.Add(id);
			Debug.LogWarning("Call added to generable: "+id+" path: "+path);
		}
		xmlReader.Close();

	}

	protected override void InitializeSingleton() {
		// Makes float.Parse and int.Parse in loadVehicles read attribute values the same way on
		// every device, for example "0.5" with a dot, whatever the player's locale.
		Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		loadAllTypes();
	}

	public void loadAllTypes() {
		loadInfrastructure();
		loadEquipment();
		loadVehicles();
	}

	public void loadInfrastructure() {
		// Each key repeats the first constructor argument, so getInfastructureTypeById takes these
		// same id strings.
		allTypeInfrastructure.Add("i_station", new InfrastructureType("i_station", "Police Department","",500000,"police"));
		allTypeInfrastructure.Add("i_hospital", new InfrastructureType("i_hospital", "Hospital","",700000,"medical"));
		allTypeInfrastructure.Add("i_firestation", new InfrastructureType("i_firestation", "Fire Station","",500000,"fire"));
		allTypeInfrastructure.Add("i_radar", new InfrastructureType("i_radar", "SpeedCamera","",150000, ""));
	}
	public void loadEquipment() {
		// Builds a throwaway list and stores each element under its own id field.
		foreach(EquipmentType e in new List<EquipmentType>(){
				new EquipmentType("e_tonfa","police",200,"CRIMINAL",10,1.0f),
				new EquipmentType("e_pistol","police",1000,"none",20,1.0f),
				new EquipmentType("e_rifle","police",3000,"none",20,0.5f),
				new EquipmentType("e_vest","",1500,"none",0,1.0f),
				new EquipmentType("e_firstmedkit","",3000,"INJURED",0,1.0f),
				new EquipmentType("e_techtools","",3000,"TECH",0,1.0f),
				new EquipmentType("e_knife","",0,"none",10,1.0f),
				new EquipmentType("e_baseball","",0,"none",15,2.0f),
				new EquipmentType("e_fist","",0,"none",5,1.0f),
				new EquipmentType("e_terminal","police",3000,"CRIMINAL",0,1.0f),
				new EquipmentType("e_defuse","police",5000,"BOMB",0,1.0f),
				new EquipmentType("e_taser","police",3000,"none",5,0.05f),
				new EquipmentType("e_shotgun","police",2000,"none",60,3.0f),
				new EquipmentType("e_defib","",5000,"INJURED",0,1.0f),
				new EquipmentType("e_dog","police",3000,"LOOK",30,3.0f),
				new EquipmentType("e_firesuit","fire",2500,"FIRE",0,1.0f),
				new EquipmentType("e_exting","",1000,"FIRE",0,1.0f),
				new EquipmentType("e_firemask","fire",2000,"none",0,1.0f),
				new EquipmentType("e_chestcomp","medical",3000,"INJURED",0,1.0f)
		}) {
			allTypeEquipent.Add(e.id,e);
		}
	}

	/// <summary>
	/// Each call fills the shared list anew; callers receive the live list, not a copy.
	/// </summary>
	public List<string> getAllGenerableOnceConversations() {
		// Creates the lists lazily, so this getter works even if groupConversations was never
		// called.
		if (generableOnceConv == null) {
			groupConversations ();
		}
			// Every call rebuilds the same 12 ids, or 15 when the First Response check passes. A
			// caller still holding an earlier result sees its contents replaced.
			generableOnceConv.Clear ();
			generableOnceConv.Add ("89");
			generableOnceConv.Add("97");
			generableOnceConv.Add("81");
			generableOnceConv.Add("68");
			generableOnceConv.Add("53");
			generableOnceConv.Add("107");
			generableOnceConv.Add("102");
			generableOnceConv.Add("own24");
			generableOnceConv.Add("own79");
			generableOnceConv.Add("82a");		
			generableOnceConv.Add("steve");
			generableOnceConv.Add("ch4");

			if (isFirstResponseDLCActive ()) {
				generableOnceConv.Add ("go90");
				generableOnceConv.Add ("ksold3");
				generableOnceConv.Add ("chris");
			}
			return generableOnceConv;
	}

	/// <summary>
	/// Ids such as gen12, gen19, gen21 and gen22 are added twice, so a uniform random pick from
	/// this list favours them two to one; repeated calls fill the list anew.
	/// </summary>
	public List<string> getAllGenerableConversations() {
		if (generableConv == null) {
			groupConversations ();
		}
			// The list ends up with 19 entries but only 15 distinct ids. For example, a uniform
			// pick returns gen12 with probability 2/19 and gen10 with 1/19.
			generableConv.Clear ();
			generableConv.Add("gen10");
			generableConv.Add("gen10_3");
			generableConv.Add("gen11");
			generableConv.Add("gen11_2");
			generableConv.Add("gen12");
			generableConv.Add("gen12");
			generableConv.Add("gen13");
			generableConv.Add("gen13_2");
			generableConv.Add("gen14");
			generableConv.Add("gen16");
			generableConv.Add("gen18");
			generableConv.Add("gen19");
			generableConv.Add("gen20");
			generableConv.Add("gen20_2");
			generableConv.Add("gen21");
			generableConv.Add("gen22");
			generableConv.Add("gen19");
			generableConv.Add("gen21");
			generableConv.Add("gen22");
			return generableConv;
	}

	/// <summary>
	/// Copies the level's buyable vehicle ids into a new list, so the additions below never touch
	/// the level data.
	/// </summary>
	public List<string> getUnlockedVehicles() {
		List<string> unlockedVehicle = new List<string>();
		foreach(string unlocked in GameManager.instance.levelData.buyableVehicle) {
			unlockedVehicle.Add(unlocked);
		}
		//CC DLC
		if(isSpecialResources()) {
			// A vehicle is added when its dlc field is exactly "cc" (case-sensitive). The Contains
			// check skips ids that are already listed, so a DLC vehicle that is also buyable
			// appears once.
			foreach(PoliceVehicleType v in allTypeVehicle.Values) {
				if(v.dlc=="cc" && !unlockedVehicle.Contains(v.id)) {
					unlockedVehicle.Add(v.id);
				}
			}
		}
		if(isFirstResponseDLCActive()) {
			foreach(PoliceVehicleType v in allTypeVehicle.Values) {
				if(v.dlc=="FR" && !unlockedVehicle.Contains(v.id)) {
					unlockedVehicle.Add(v.id);
				}
			}
		}
		return unlockedVehicle;
	}

	internal List<string> getUnlockedEquipment() {
		List<string> unlockedEquipment = new List<string>();
		foreach(string unlocked in GameManager.instance.levelData.buyableEquipent) {
			unlockedEquipment.Add(unlocked);
		}
		// These additions have no Contains check. An id such as e_taser that is already in the
		// level's buyable list therefore appears twice.
		if(isSpecialResources()) {
			unlockedEquipment.Add("e_defuse");
			unlockedEquipment.Add("e_taser");
			unlockedEquipment.Add("e_shotgun");
			unlockedEquipment.Add("e_defib");
			unlockedEquipment.Add("e_dog");
			unlockedEquipment.Add("e_firesuit");
		}
		if(isFirstResponseDLCActive()) {
			unlockedEquipment.Add("e_exting");
			unlockedEquipment.Add("e_firemask");
			unlockedEquipment.Add("e_chestcomp");
		}
		return unlockedEquipment;
	}

	/// <summary>
	/// Returns true only when an InAppPurchaseComponent instance exists, the preference flag is
	/// set, and the First Response product is purchased. Any exception is logged and turned into
	/// false. The warning is logged on every call, including the repeated calls from the getters.
	/// </summary>
	public bool isFirstResponseDLCActive() {
		try {
			
			bool detectiveDLC = false;
			// Unity's object truth test is false for a null or destroyed component. The && also
			// skips IsPurchased when the preference flag is off.
			if(InAppPurchaseComponent.instance)
				detectiveDLC = PreferencesEdit.instance.isFirstResponseDLC && InAppPurchaseComponent.instance.IsPurchased(InAppPurchaseComponent.instance.firstResponseDLC.id);
			Debug.LogWarning("DLC FR: "+detectiveDLC);
			return detectiveDLC;
		} catch(Exception e) {
			Debug.LogError(e);
			return false;
		}
	}
	/// <summary>
	/// Same three-part test as isFirstResponseDLCActive, applied to the special resources
	/// preference and product.
	/// </summary>
	public bool isSpecialResources() {
		try {
			
			bool detectiveDLC = false;
			if(InAppPurchaseComponent.instance)
				detectiveDLC = PreferencesEdit.instance.isSpecialResourcesDLC && InAppPurchaseComponent.instance.IsPurchased(InAppPurchaseComponent.instance.specialResourcesDLC.id);
			Debug.LogWarning("DLC Special Res: "+detectiveDLC);
			return detectiveDLC;
		} catch(Exception e) {
			Debug.LogError(e);
			return false;
		}
	}
	/// <summary>
	/// Always returns false.
	/// </summary>
	public bool isELMDLC() {
		try {
			
			bool detectiveDLC = false;
			return detectiveDLC;
		} catch(Exception e) {
			Debug.LogError(e);
			return false;
		}
	}

	/// <summary>
	/// Parses the vehicleTypes2 text resource and turns each child of the root's vehicleTypes
	/// element into a PoliceVehicleType keyed by its id. Name and description are localization keys
	/// built from the id, such as "management.vehicle.name." followed by the id. A missing numeric
	/// attribute makes GetAttribute return an empty string, so Parse throws and the load stops,
	/// with earlier vehicles already added.
	/// </summary>
	public void loadVehicles() {
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		var vehicleTypesAsset = Resources.Load("vehicleTypes2") as TextAsset;
		doc.LoadXml(vehicleTypesAsset.text);
		XmlElement root = doc.DocumentElement;
		XmlNode vehicleTypes = root.SelectSingleNode ("vehicleTypes");
		foreach(XmlElement node in vehicleTypes.ChildNodes) {
			PoliceVehicleType vehicleType = new PoliceVehicleType();
			vehicleType.id = node.GetAttribute("id");
			vehicleType.name = LocalizationEditor.LEManager.Get( "management.vehicle.name."+ vehicleType.id);
			vehicleType.type = node.GetAttribute("type");
			vehicleType.description = LocalizationEditor.LEManager.Get( "management.vehicle.description."+ vehicleType.id);
			vehicleType.armour = float.Parse(node.GetAttribute("armour"));
			vehicleType.criminalsSeats = int.Parse(node.GetAttribute("placesCriminals"));
			vehicleType.teammembersSeats = int.Parse(node.GetAttribute("placesPolice"));
			vehicleType.placesInjuried = int.Parse(node.GetAttribute("placesInjuried"));
			vehicleType.icon = node.GetAttribute("icon");
			// Loads two sprites, the second with a "_Black" suffix. Resources.Load returns null
			// when no sprite exists at that path.
			vehicleType.iconSprite = Resources.Load<Sprite>("Icons/Teams/"+vehicleType.icon);
			vehicleType.iconSpriteBlack = Resources.Load<Sprite>("Icons/Teams/"+vehicleType.icon+"_Black");
			vehicleType.maxInTeam = int.Parse(node.GetAttribute("maxInTeam"));
			vehicleType.maxSpeed = float.Parse(node.GetAttribute("speed"));
			vehicleType.acceleration = float.Parse(node.GetAttribute("acceleration"));
			vehicleType.speedModif = float.Parse(node.GetAttribute("speedmodif"));
			vehicleType.terrain = node.GetAttribute("terrain");
			vehicleType.visibility = float.Parse(node.GetAttribute("visibility"));
			// Only the exact string "YES" counts as true.
			vehicleType.patrols = node.GetAttribute("patrols") == "YES";
			vehicleType.price = int.Parse(node.GetAttribute("price"));
			vehicleType.bonus = node.GetAttribute("bonus");
			vehicleType.dlc = node.GetAttribute("dlc");
			
			allTypeVehicle.Add(vehicleType.id, vehicleType);
		}
		Debug.Log("Loading vehicle types COMPLETE! types no: "+allTypeVehicle.Count);
	}

	public PoliceVehicleType getVehicleTypeById(string ofTypeId) {
		return allTypeVehicle [ofTypeId];
	}

	internal EquipmentType getEquipmentTypeById(string ofTypeId) {
		return allTypeEquipent[ofTypeId];
	}

	internal InfrastructureType getInfastructureTypeById(string ofTypeId) {
		return allTypeInfrastructure[ofTypeId];
	}

	/// <summary>
	/// Tries three tag keys in order and returns null if none match. For example, a current loc set
	/// starting "de" tries "name:de", then "name:en", then "name". The loc set string needs at
	/// least two characters for Substring, and each attempt reopens and rescans the file.
	/// </summary>
	public string getLocalizedName(string cityID) {
		string posibleName;
		string path = Application.persistentDataPath + "/Maps/" + cityID + ".xml";
		posibleName = getValueFromXML (path, "name:"+LocalizationEditor.LEManager.CurrentLocSet.Substring(0,2));
		if(posibleName==null) {
			posibleName = getValueFromXML (path, "name:en");
			if(posibleName==null) {
				posibleName = getValueFromXML (path, "name");
			}
		}
		return posibleName;

	}

	/// <summary>
	/// Scans only the first city element's subtree for tag elements and returns the v attribute of
	/// the first one whose k equals the given attribute, or null if none matches.
	/// </summary>
	public string getValueFromXML(string xmlPath, string attribute) {
		string tagValue = null;
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.IgnoreWhitespace=true;
		using XmlReader xmlReader = XmlReader.Create(xmlPath,settings);
		xmlReader.ReadToFollowing("city");

		XmlReader tagsSubtree = xmlReader.ReadSubtree();
		
		while(tagsSubtree.Read()) {
			if(tagsSubtree.Name=="tag") {
				string k = tagsSubtree.GetAttribute("k");
				if(k==attribute) {
					tagValue = tagsSubtree.GetAttribute("v");
					// Closing the subtree reader makes the next Read return false, so the loop
					// ends at the first match.
					tagsSubtree.Close();
				}
			}
		}
		xmlReader.Close();
		return tagValue;
	}
}
