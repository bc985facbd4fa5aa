/*
 * Schedules incoming calls during a shift and builds the Conversation objects they present.
 * loadConversationsList fills the conversations list: spec entries for the current duty day go
 * into their order slots, and remaining null slots get randomly drawn generable IDs.
 * checkConversation counts timeToNextCall down in game time and passes each entry from
 * getConversation to the new-call button. Once the scripted list runs out, getConversation draws a
 * fresh generable ID, except in career short mode, where it returns null. Conversation XML is
 * fetched per ID from the CustomCalls, Calls and dlc locations, cached in allConversationsXML with
 * its folder in allConversationsPaths, and turned into a Conversation with its report and scene by
 * loadConversationNew. formatRawXml and parseAndSave split a raw XML sheet into one folder per
 * conversation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Call911.General;
using System.IO;
using System.Xml;
using Call911.Managers;
using System;
using LocalizationEditor;
using Call911.Report;
using System.Text;
using System.Text.RegularExpressions;
using Assets.Scripts.General;
using Assets.Scripts.GameLogic;
using Assets.Scripts.Utils;

namespace Call911.GameLogic
{

	/// <summary>
	/// Fields marked XmlIgnore hold runtime state only; the remaining public fields are the part
	/// written by XML serialization.
	/// </summary>
	[System.Serializable]
	public class ScenarioConversations
	{
		/// <summary>
		/// Game-time seconds until the next call; checkConversation subtracts each frame's delta
		/// and draws a new random interval once it reaches zero.
		/// </summary>
		[XmlIgnore]
		public float timeToNextCall = 5.0f;

		/// <summary>
		/// Index of the last conversation handed out; -1 means none yet, so the first
		/// getConversation returns index 0.
		/// </summary>
		[XmlIgnore]
		public int lastCallIDx = -1;

		/// <summary>
		/// Used to reject an immediate repeat of the same generated ID, and serialized so that this
		/// carries over.
		/// </summary>
		public string lastGenerated = string.Empty;

		[XmlIgnore]
		public List<Conversation> conversations = new List<Conversation>();

		/// <summary>
		/// IDs removed from the once-only pool when useHardcodedCalls is set, and rejected by
		/// getUngeneratedID.
		/// </summary>
		public List<string> generatedOnceCalls = new List<string> ();

		public List<string> generableConversations = new List<string>();

		/// <summary>
		/// When useHardcodedCalls is false, this same list object becomes the once-only pool, so
		/// draws remove entries from it directly and the removals are serialized.
		/// </summary>
		public List<string> generableOnce = new List<string>();

		/// <summary>
		/// Conversation XML elements keyed by id; tryToLoadConv skips fetching an ID already
		/// present here.
		/// </summary>
		[XmlIgnore]
		public NiceDictionary<string, System.Xml.XmlElement> allConversationsXML = new NiceDictionary<string, XmlElement>();

		/// <summary>
		/// Folder each ID was read from; loadConversationNew copies it into the conversation's
		/// loadedFromPath.
		/// </summary>
		[XmlIgnore]
		public NiceDictionary<string, string> allConversationsPaths = new NiceDictionary<string, string>();

		[XmlIgnore]
		public List<string> loadedGenerableConversations;

		/// <summary>
		/// Built once by getGenerableOnceToGo; each once-only draw removes its entry.
		/// </summary>
		[XmlIgnore]
		List<string> generableOnceReal;//not serialized
			
		/// <summary>
		/// Scripted calls: ID, duty day, slot index in conversations, and element IDs to flag as
		/// clicked.
		/// </summary>
		public List<ConversationSpec> conversationsSpec = new List<ConversationSpec>();

		public bool useHardcodedCalls=false;//serialization usage
			
		/// <summary>
		/// Fetched from GameContent on first use and kept, so later changes there are not picked
		/// up.
		/// </summary>
		public List<String> getGenerableConversations() {
			if (loadedGenerableConversations == null) {
				loadedGenerableConversations=GameContent.instance.getAllGenerableConversations ();
			}
			return loadedGenerableConversations;
		}

		//when resume or start!!! also in editor mode when testing!?
		public void prepare()
		{
			// A test conversation makes the first call come at once; otherwise the first wait is
			// half a normal interval, e.g. callTimes 20..40 gives 10..20.
			if (Preferences.testConversation != string.Empty) {
				this.timeToNextCall = 0.0f;
			} else {
				this.timeToNextCall = getTimeToNextCall ()/2.0f;
			}
		}

		public void checkConversation()
		{
			// While a conversation is rolling the timer is frozen, not just the call held back.
			if(GameManager.instance.isRollingConversation())//emergency
				return;
			
			if (this.timeToNextCall <= 0.0f)
			{
				// The timer is reset before fetching, so a null result still waits a full
				// interval.
				this.timeToNextCall = getTimeToNextCall();
				if (Preferences.testConversation != string.Empty) {
					// In test mode, the call after the single test call is pushed 1000 seconds
					// out.
					timeToNextCall = 1000.0f;
				}
				Conversation conversation = getConversation();

				if (conversation != null)
				{
					GameManager.instance.newCallButton.newCall(conversation);
				}
			}
			else
			{
				this.timeToNextCall -= GameManager.instance.getGameTimeDelta();
			}
		}
		private float getTimeToNextCall()
		{
			// The float overload of Random.Range can return either bound.
			return UnityEngine.Random.Range(GameManager.instance.levelData.callTimesMin, GameManager.instance.levelData.callTimesMax);
		}

		public Conversation getConversation()
		{
			// With 3 scripted entries, indices 0..2 go out on the first three calls; from the
			// fourth on, lastCallIDx stays at 2 and each call is generated.
			if (lastCallIDx >= conversations.Count-1) {
				// returning null when we don't have any scripted calls anymore and don't generate new ones either
				if (LevelData.careerShort && LevelData.careerMode)
					return null;
				return loadConversationByID(getNewGenerableCallID());
			}
			
			lastCallIDx++;
			return conversations[lastCallIDx];
		}

		/// <summary>
		/// Builds the once-only pool on first use: the GameContent list with every ID in
		/// generatedOnceCalls removed, or generableOnce itself.
		/// </summary>
		List<string> getGenerableOnceToGo () {
			if (generableOnceReal != null)
				return generableOnceReal;
			
			if (useHardcodedCalls) {
				generableOnceReal =  GameContent.instance.getAllGenerableOnceConversations ();
				foreach (string cid in generatedOnceCalls) {
					generableOnceReal.RemoveAll(item=>item==cid);
				}
				return generableOnceReal;
			} else {
				generableOnceReal = generableOnce;
				return generableOnceReal;
			}
		}

		private string getNewGenerableCallID()
		{
			// An empty generable pool logs an error and yields a null ID.
			if (getGenerableConversations().Count == 0)
			{
				Debug.LogError("NO GENERABLE CONVERSATIONS!");
				return null;
			}
			
			int count = 0;

			// One draw over both pools weights the once-only branch by its share: with 5
			// generable and 2 once-only, idx 5 and 6 of 0..6 pick a once-only call.
			int idx = UnityEngine.Random.Range(0, getGenerableConversations().Count + getGenerableOnceToGo ().Count);
			// When the once-only pool is empty the first draw only covers generable indices, so
			// this branch is not taken.
			if (idx >= getGenerableConversations().Count) {
				idx=UnityEngine.Random.Range(0,getGenerableOnceToGo().Count);
				this.lastGenerated=getGenerableOnceToGo() [idx];
				// Removing the drawn ID means each once-only ID comes out at most once per pool.
				getGenerableOnceToGo().RemoveAt(idx);
			} else {
				// Up to 10 draws, rejecting a repeat of lastGenerated or any ID sharing its
				// five-character prefix with a queued conversation; after the tenth draw the last
				// one is kept regardless.
				do {
					// Generate a random index
					count++;
					idx = UnityEngine.Random.Range (0, getGenerableConversations().Count);
				}
				while (count < 10 && (getGenerableConversations () [idx] == this.lastGenerated || conversations.Find (item => item != null && areSameGenTypes(item.id,getGenerableConversations () [idx])) != null));
				this.lastGenerated = getGenerableConversations () [idx];
			}

			return this.lastGenerated;
		}

		/// <summary>
		/// Logs the entries space-separated as one error message.
		/// </summary>
		void listAll(List<string> list ) {
			string ret = string.Empty;
			foreach (string s in list) {
				ret += s+" ";
			}
			Debug.LogError (ret);
		}

		//Call_WRA_level6 and Call_WRA_level4
		bool areSameGenTypes(string id1, string id2) {
			// IDs shorter than five characters never count as the same type.
			if( id1.Length<5 || id2.Length<5) {
				return false;
			}
			// Compares only the first five characters, with case-sensitive ordinal equality.
			return id1.Substring (0, 5).Equals (id2.Substring (0, 5));
		}
				
		//load all conversations 
		public IEnumerator loadConversationsNew(ManagmentManager caller) {
			// In the editor the raw sheet from Resources is reformatted and split into Calls
			// folders first; player-supplied conversations follow in loadLocal, then the list is
			// built.
			float tdebug= Time.realtimeSinceStartup;
			XmlDocument doc1 = new XmlDocument();

			Debug.Log ("Loading report conversations... \n ");
			if (Application.isEditor) {//dev convs
				TextAsset txt = (TextAsset)Resources.Load("rawConversations");
				if (txt != null && txt.bytes.Length > 0) {	
					string newText = formatRawXml (txt.text, true);
					parseAndSave (newText, "Calls");
					doc1.LoadXml (newText);
				} else {
					Debug.Log ("NO rawConversations.xml !?!? ");
				}
			}

			loadLocal ();

			// Yielding on the started coroutine resumes this one only after the whole list has
			// been built.
			yield return caller.StartCoroutine (loadConversationsList ());//this performs the whole conversations loading

			Debug.LogWarning("conv loading time : "+(Time.realtimeSinceStartup-tdebug));
		}

		//loads conversations XML from persistent[msrs/galaxy] [galaxy fixed port]
		public void loadLocal() {
			// Any exception is logged and swallowed, so a bad custom file does not stop loading.
			try {
				if (File.Exists (Application.persistentDataPath + "/rawConversations.xml")) {
					string txt = File.ReadAllText (Application.persistentDataPath + "/rawConversations.xml");

					// A file of 10 characters or fewer is treated as empty and left in place.
					if (txt != null && txt.Length > 10) {
						Debug.LogWarning ("Reading additional conversations");
						string newText = formatRawXml (txt, false);
						File.WriteAllText (Application.persistentDataPath + "/regenConv.xml", newText);
						// CustomCalls is searched first by loadConversationByID, so an imported ID
						// takes precedence over a built-in one with the same ID.
						parseAndSave (newText, "CustomCalls");
						XmlDocument doc = new XmlDocument ();
						doc.LoadXml (newText);
						// Their text keys are added to the regenerated language file.
						generateLocKeys (doc, Application.dataPath + "/langRegen.txt", true);
						File.Delete (Application.persistentDataPath + "/rawConversations.xml");
						// The raw file is consumed and recreated empty, so the same custom calls
						// are imported only once.
						File.Create (Application.persistentDataPath + "/rawConversations.xml").Dispose ();
					}
				} else {
					// A missing raw file is created empty so that one can be filled in later.
					File.Create(Application.persistentDataPath + "/rawConversations.xml").Dispose ();

					Debug.LogWarning("RawConversations created at "+Application.persistentDataPath + "/rawConversations.xml");

				}
			} catch (Exception e) {
				Debug.LogError ("error while loading local conv: "+e);
			}
		}

		/// <summary>
		/// Expects a root whose first child holds the conversation elements; each is keyed by its
		/// id attribute, and a later element with the same id replaces an earlier one.
		/// </summary>
		public void loadAllFromXML(XmlDocument doc1) {

			XmlElement root = doc1.DocumentElement;
			
			XmlNode convsRoot = root.FirstChild;


			foreach (System.Xml.XmlElement conversationXML in convsRoot.ChildNodes) {
				string convID = conversationXML.GetAttribute ("id");

				allConversationsXML [convID] = conversationXML;
			}
		}

		/// <summary>
		/// Writes one key line per conversation title and per element of each conversation section;
		/// append mode leaves out the braces so the lines join an existing file.
		/// </summary>
		public static void generateLocKeys(XmlDocument doc1, string topath, bool append=false) {

			XmlElement root = doc1.DocumentElement;

			XmlNode convsRoot = root.FirstChild;

			try {
				FileMode mode = FileMode.Create;
				if (append) {
					mode = FileMode.Append;
				}
				FileStream fs = new FileStream(topath, mode, FileAccess.Write);
				StreamWriter sw = new StreamWriter(fs);
				if (!append) {
					sw.WriteLine ("{");
				}
				foreach (System.Xml.XmlElement conversationXML in convsRoot.ChildNodes) {
					string convID = conversationXML.GetAttribute ("id");
					string texten = conversationXML.GetAttribute ("texten");

					// E.g. id "x1" with texten "Fire" writes   "call.x1.title": "Fire",
					string newRec="  \"call."+convID+".title\": \""+texten+"\",";
					sw.WriteLine (newRec);

					foreach (XmlElement node in conversationXML.ChildNodes) {
					
						string nodetype = node.Name;

						foreach (XmlElement element in node.ChildNodes) {

							string elementid = element.GetAttribute ("id");
							string el_texten = element.GetAttribute ("texten");

							// E.g. element id "w1" under the scene section of x1 gives the key
							// call.x1.scene.w1.
							string newKey="  \"call."+convID+"."+nodetype+"."+elementid+"\": \""+el_texten+"\",";
							sw.WriteLine (newKey);
						}
					}
				}
				if (!append) {
					sw.WriteLine ("}");
				}
				sw.Close();
				fs.Close();
			} catch (Exception e) {
				Debug.LogError (e);
			}
		}

		//hardcoded conversations load 
		public IEnumerator loadConversationsList() {
			float tdebug= Time.realtimeSinceStartup;

			// Resetting both means a second run rebuilds the list from scratch.
			lastCallIDx = -1;
			conversations.Clear();

			// A test conversation becomes the only entry; yield break skips the specs and the
			// filler.
			if (Preferences.testConversation != string.Empty) {
				conversations.Add (loadConversationByID (Preferences.testConversation));
				Debug.Log ("Loaded test conversation: " + Preferences.testConversation);
				yield break;
			}

			// Sets the slot count: 11 slots in long mode and 1 in career short mode, raised to the
			// highest spec order for today's duty day; e.g. short mode with orders 0 and 3 gives 4
			// slots, with 1 and 2 filled randomly.
			int maxIdx=10;//on long
			if (LevelData.careerShort && LevelData.careerMode) {
				maxIdx=0;
			}
			foreach (ConversationSpec spec in conversationsSpec) {
				if (spec.order > maxIdx && spec.dutyDay == GameManager.instance.levelData.globalStatistics.dutiesDone)
					maxIdx = spec.order;
			}
			while (conversations.Count <= maxIdx)
				conversations.Add (null);
		
			 // Specs for other duty days are ignored; yielding after each load spreads the work
			 // over frames.
			 foreach (ConversationSpec spec in conversationsSpec) {
				if (spec.dutyDay == GameManager.instance.levelData.globalStatistics.dutiesDone) {
					conversations [spec.order] = loadConversationByID (spec.callID, spec.deactivatedIds);
					yield return null;//we can yield here
				}
			}

			// Slots left null are filled with generated IDs that are not already queued.
			for (int idx=0; idx<conversations.Count; ++idx) {
				if (conversations[idx] == null) {
					string id = getUngeneratedID();
					conversations[idx] = loadConversationByID(id);
					yield return null;
				}
			}

			//for debug only
			foreach (Conversation c in conversations) {
				Debug.LogWarning ("calls list: " + c.id);
			}

			Debug.LogWarning("Loading conversations list t: "+(Time.realtimeSinceStartup-tdebug));
		}

		string getUngeneratedID() {
			bool check = false;
			string id=string.Empty;
			int count = 0;
			// After 100 draws the last one is taken even if already queued or used, so a pool
			// smaller than the gaps repeats calls instead of never exiting.
			while (!check) {
				id = getNewGenerableCallID ();
				if (++count >= 100 || (
					conversations.Find (x => x != null && x.id == id) == null &&
					!generatedOnceCalls.Contains (id))) {
					
					check = true;
				} else {
					Debug.LogWarning ("call " + id + " already generated!!! Randomizing again!");
				}
			}
			return id;
		}

		/// <summary>
		/// Expects scene and dialog children; the dialog's child count plus 2 sizes the
		/// Conversation, and the conversation, its ReportInstance and the EventScene are linked to
		/// each other both ways.
		/// </summary>
		public Conversation loadConversationNew(XmlElement conversationXML, List<string> deactivatedIDs=null)
		{			
			EventScene scene = new EventScene();

			XmlNode sceneXML = conversationXML.SelectSingleNode("scene");//->EventScene
			// Scene elements without an id are named unknown1, unknown2 and so on, in document
			// order.
			int autoid=1;

			string convID = conversationXML.GetAttribute ("id");

			XmlNode dialogXML = conversationXML.SelectSingleNode("dialog");//->Dialog

			Conversation conversation = new Conversation(conversationXML.GetAttribute("id"), dialogXML.ChildNodes.Count + 2);

			conversation.loadedFromPath=allConversationsPaths[convID];

			conversation.loadFrom (conversationXML);

			// Requests the clip named c<id>_0 from the conversation's folder; the returned clip is
			// not kept here.
			ResourcesLoader.getAudioClip ("c" + conversation.id+ "_0",conversation.loadedFromPath);

			// Each listed element ID is looked up and flagged wasClicked; loads without a spec
			// pass none.
			if (deactivatedIDs != null) {
				foreach (string s in deactivatedIDs) {
					Debug.Log ("deactivating " + s);
					conversation.getElementByID (s).wasClicked = true;
				}
			}
					
			ReportType rtype = new ReportType();
			// The report's title is the conversation's text in upper case, with a fixed 180-second
			// reaction time and the call icon.
			rtype.name = Conversation.getTextForElem(conversationXML, convID).ToUpper();
			rtype.timeToReact = 180.0f;
			rtype.iconSprite = Resources.Load<Sprite>("Icons/Reports/call");

			conversation.reportInstance = new ReportInstance(rtype);
			scene.reportInstance = conversation.reportInstance;
			conversation.reportInstance.conversation = conversation;
			conversation.reportInstance.eventScene = scene;

			XmlNode aarElements = conversationXML.SelectSingleNode("aar");
			if(aarElements != null) {
				foreach (XmlElement aarelement in aarElements.ChildNodes) {
					AARElement element=new AARElement(
						aarelement.GetAttribute("id"),
						Conversation.getTextForElem(aarelement, convID));
					conversation.reportInstance.AARspecials.Add(element.id,element);
				}
			} else {
				Debug.LogWarning ("No AARs "+conversation.id);
			}

			foreach (XmlElement elementXML in sceneXML.ChildNodes)
			{
				string id = elementXML.GetAttribute("id");
				// GetAttribute returns an empty string when the attribute is missing.
				if (id == string.Empty) {
					id = "unknown"+(autoid++);
					Debug.LogWarning ("unset element ID "+id);
				}

				string type = elementXML.Name;

				// The element's tag name picks its class through newElement.
				EventElement element = newElement(type, scene);
				string eprops = elementXML.GetAttribute ("elementProperties");
				element.elementProperties = eprops;

				//set timer from eprops! so prop wont be overriden and properties are still kept
				if (eprops != string.Empty) {
					element.setParameters (eprops);
				}

				// Missing attributes arrive as empty strings.
				element.blockedByID = elementXML.GetAttribute ("blockedBy");
				element.addToAAR=elementXML.GetAttribute ("addToAAR");
				element.text = Conversation.getTextForElem(elementXML, convID);
				element.actionOnEnd=elementXML.GetAttribute("actionOnEnd");//bad: not namespaced but..

				try{
					// Elements without an appearance throw here, and the exception is ignored.
					if(element is EventPerson) {
						(element as EventPerson).appearance.name=element.text;
						(element as EventPerson).appearance.randomizeRest();//emergency <- should be random if not setted ... but sometimes appear by tag
					}
				}catch(Exception) {
					//specs or lines without a name - in debriefing conversations f.e.
				}

				try {
					// A failed add is logged and that element is skipped, while the rest of the
					// scene still loads.
					scene.addElement(id, element);
				}catch(Exception e) {
					Debug.LogError ("error adding element "+id+"\n"+e);
				}
			}
			
			return conversation;
		}

		/// <summary>
		/// The element of a scene's tag (criminal, injured, fire, tech, ...); an unknown tag is a criminal.
		/// </summary>
		public static EventElement newElement(string type, EventScene scene) {
			EventElement element = null;

			if (type == "criminal" || type=="suspect")
			{
				element = new EventCriminal(scene);
			}
			else if (type == "injuried" || type=="injured")
			{
				element = new Injuried(scene,null);
			}
			else if (type == "fire" || type=="firework")
			{
				// FireJob's flag is false for fire and firework, and true for tech, work and deco.
				element = new FireJob(scene,false);
			}
			else if (type == "tech" || type=="work")
			{
				element = new FireJob(scene,true);
			}
			else if (type == "deco")
			{
				// A deco element is a tech FireJob with zero work.
				FireJob f=new FireJob(scene,true);
				f.work = 0.0f;
				element = f;
			}
			else if (type == "witness")
			{
				element =new EventCriminal(scene){typeName = LEManager.Get ("ee.witness")};
			}
			else if (type == "passerby")
			{
                    EventCriminal passerby = new EventCriminal(scene);
                    passerby.typeName = LEManager.Get ("ee.passerby");
                    // A passerby is a criminal-type element with a localized type name and zero
                    // resolve time.
                    passerby.timeToResolve = 0;
                    element = passerby;
			}
			else if (type == "dead")
			{
				element = new EventDead(scene,null);
			}
			else if(type == "timer")
			{
				element = new EventTimer(scene);
			}
			else
			{
				Debug.LogError("unknown type in XML: " + type);
				// An unknown tag is logged and still produces an element, so loading continues.
				element = new EventCriminal(scene);
			}
			return element;
		}
			
		/// <summary>
		/// Each source is skipped once the ID is cached, so the first of custom, Calls and dlc that
		/// holds the file wins; forcereload reloads only the custom copy.
		/// </summary>
		internal Conversation loadConversationByID(string id, List<string> deactivatedIDs=null, bool forcereload=false)
		{
			//lookin for custom or within streaming assets	

			Debug.Log ("Loading conversation id: " + id);
			float tdebug= Time.realtimeSinceStartup;

			tryToLoadConv (id, getConversationPath(id, "CustomCalls"),forcereload);
			tryToLoadConv (id, getConversationPath (id, "Calls"));

			if (AssetDLCManager.instance) {
				tryToLoadConv (id, "dlc");
			}
			// A new Conversation is built from the cached XML on every call, so repeated loads
			// give separate objects.
			Conversation c=loadConversationNew (allConversationsXML [id], deactivatedIDs);
			Debug.Log ("Loading conversation id: " + id + " t: " + (Time.realtimeSinceStartup - tdebug));
			return c;
		}

		//optional as it may be already loaded by Generate or Init
		//returns text
		internal string tryToLoadConv(string id, string path, bool force=false){
			if (allConversationsXML.ContainsKey (id) && !force) {
				Debug.Log ("already loaded?");
				return string.Empty;
			}
			string text = string.Empty;				
			// The empty loop blocks the calling frame until the request finishes.
			WWW w=new WWW(path+id+".xml");
			while (!w.isDone) {
			}
			if (w.isDone) {
				text = w.text;
			}
							
			// A missing or empty file caches nothing, and the caller moves on to the next source.
			if (string.IsNullOrEmpty (text)) {
				return string.Empty;
			}
			Debug.LogWarning ("Reading conv from: "+path);
			if (text != null) {
				XmlDocument doc1 = new XmlDocument();	
				// With no resolver, external references in the file are not fetched.
				doc1.XmlResolver = null;
				doc1.LoadXml(text);
				loadAllFromXML (doc1);
				// Only the requested ID gets a path entry, even if the file adds other
				// conversations to the cache.
				allConversationsPaths[id]=path;
			}
			// A language file at <path>lang/<CurrentLocSet>.txt is merged into LEManager when it
			// exists.
			string langPath = path  + "lang/" + LEManager.CurrentLocSet + ".txt";
			if (File.Exists (langPath)) {
				LEManager.addDictionary(langPath);//+=
				Debug.LogWarning ("Reading lang from: "+langPath);
			}

			// Every path returns an empty string; callers rely only on the caching side effect.
			return string.Empty;
		}

		internal string getConversationPath(string id, string dest) {
			// E.g. id "c1" and dest "Calls" give <streamingAssets>/Calls/c1/, to which
			// tryToLoadConv appends c1.xml.
			return  Application.streamingAssetsPath+"/"+dest+"/"+id+"/";
		}

		//usually called by Editor only
		public static string formatRawXml(string txt,bool save=true) {

			string newText = txt;
			// Wraps the content in a conversations element, which loadAllFromXML reads as the
			// root's first child.
			newText =System.Text.RegularExpressions.Regex.Replace( newText, "<data>", "<data><conversations>");
			newText =System.Text.RegularExpressions.Regex.Replace( newText, "</data>", "</conversations></data>");
				
			//wyrownanie rzeczy developerskich
			newText = System.Text.RegularExpressions.Regex.Replace(newText, "<_", "</");
				
			//usuniecie pustych atrybutow
			newText =System.Text.RegularExpressions.Regex.Replace( newText, "[a-zA-Z0-9]*=\"\"", string.Empty);
			newText =System.Text.RegularExpressions.Regex.Replace( newText, "XMLelement=\"[/A-z]*\"", string.Empty);
			newText = System.Text.RegularExpressions.Regex.Replace(newText, "textauto=\"#VALUE!\"", string.Empty);
				
			//pozamykanie pustych tagow
			newText =System.Text.RegularExpressions.Regex.Replace( newText, "<(conversation .*)/>", "<$1>");
			newText =System.Text.RegularExpressions.Regex.Replace( newText, "<(dialog ).*/>", "<$1>");
			newText =System.Text.RegularExpressions.Regex.Replace( newText, "<(scene ).*/>", "<$1>");
			newText =System.Text.RegularExpressions.Regex.Replace( newText, "<(aar ).*/>", "<$1>");

			//spacje po wspolrzednych
			newText = System.Text.RegularExpressions.Regex.Replace(newText, "</([a-z]*)[ ]*/>", "</$1>");
			
			//pojedyncze spacje
			newText =System.Text.RegularExpressions.Regex.Replace (newText, "[ ]{1,}", " ");

			//debuggerski
			newText = System.Text.RegularExpressions.Regex.Replace(newText, "<_", "</");

			// With save set, the result also goes to Resources/<conversationsDB>.xml.
			if (save) {
				//tu zmieniaj jezeli
				File.WriteAllText(Application.dataPath + "/Resources/"+Preferences.conversationsDB+".xml",newText);
			}

			Debug.Log ("Importing... finished? ");

			return newText;
		}

		public static List<string> parseAndSave(string txt, string destDirectory, string directoryParent=null) {
			
			// Null text is read as empty.
			XmlTextReader reader = new XmlTextReader(new MemoryStream(UTF8Encoding.UTF8.GetBytes ( txt??string.Empty)));
			reader.XmlResolver = null;

			if (directoryParent == null) {
				directoryParent = Application.dataPath + "/StreamingAssets/";
			}
			
			List<string> scenesNames = new List<string>();

			// Resetting the key file here lets the appends from loadLocal, which run after this in
			// loadConversationsNew, start from an empty file.
			if (destDirectory == "Calls") {
				File.Delete (Application.dataPath + "/langRegen.txt");
				File.Create (Application.dataPath + "/langRegen.txt").Dispose ();
			}

			while (reader.ReadToFollowing("conversation"))
			{
				// The subtree reader is limited to the current conversation element, while the
				// outer reader still sits on its start tag for GetAttribute.
				using (XmlReader subReader = reader.ReadSubtree())
				{

					string convName = reader.GetAttribute("id");

					string path = directoryParent+destDirectory+"/"+convName;

					if (!Directory.Exists(path))
					{
						Directory.CreateDirectory(path);
					}
					if (!Directory.Exists(path+"/sounds"))
					{
						Directory.CreateDirectory(path+"/sounds");
					}
					if (!Directory.Exists(path+"/lang"))
					{
						Directory.CreateDirectory(path+"/lang");
					}

					StringBuilder rootedxml=new StringBuilder();
					rootedxml.AppendLine("<data><conversations>");
					while (subReader.Read()) {
						rootedxml.AppendLine(subReader.ReadOuterXml());
					}
					rootedxml.AppendLine("</conversations></data>");

					// Entity-encoded CR and LF become literal characters again, and the file is
					// written as UTF-8 without a BOM.
					File.WriteAllText(path + "/" + convName + ".xml", rootedxml.ToString().Replace("&#xD;","\r").Replace("&#xA;","\n"), new UTF8Encoding (false));
				}
			}
			return scenesNames;
		}

	}

	/// <summary>
	/// dutyDay is matched against dutiesDone, order is the slot index in conversations, and the
	/// parameterless constructor is there for XmlSerializer.
	/// </summary>
	public class ConversationSpec {

		public string callID;
		public int dutyDay;
		public int order;
		public List<string> deactivatedIds;

		public ConversationSpec() {

		}
		public ConversationSpec(string callID, int dutyDay, int order, List<string> deactivatedIds=null) {
			this.callID = callID;
			this.dutyDay = dutyDay;
			this.order = order;
			this.deactivatedIds = deactivatedIds;
		}
	}
}
