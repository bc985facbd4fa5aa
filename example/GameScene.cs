/*
 * Builds the game scene's object tree in code. Each object is found or made by its slash path
 * through N, which passes the call to Scenes.Go and adds the given components. Script fields are
 * then set to the created children, and buttons get persistent listeners through EngineHost, some
 * with a fixed argument. Build runs the steps in an order the later steps depend on: camera tag,
 * event system and path finder, then the prefab set filled by Prefabs, then the pop-ups and the
 * GameManager with its dutySummary, which Duty needs. After that come the report window, the call
 * button, the management and assignment roots and the orientation pager. Prefabs and Duty build
 * template objects, turn each into a prefab with EngineHost.MakePrefab and add it to the one
 * shared PrefabsSet.
 */
using System;
using System.Reflection;
using Call911.Assets;
using Call911.Behaviour;
using Call911.Follower;
using Call911.GUI;
using Call911.Managers;
using Call911.Police;
using Call911.Report;
using Pathfinding;
using Unitycoding.UIWidgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Call911.Example
{
	// The "Game" scene as the Unity scene holds it: managers, path finder, the management screen
	// ("UIRoot (Management)"), the assignment screen and the prefabs the management code spawns.
	public static class GameScene
	{
		// The object at path under parent (a Transform, GameObject or null for a root), made where
		// missing, with the components added.
		static GameObject N(object parent, string path, params Type[] types) =>
			Scenes.Go((parent as Component)?.transform ?? (parent as GameObject)?.transform, path, types);

		/// <summary>
		/// Adds a new T at the path through N and returns the T that GetComponent finds there.
		/// Calling this again for the same path and type adds a second component, so each path is
		/// asked for a given type once.
		/// </summary>
		static T C<T>(object parent, string path) where T : Component => N(parent, path, typeof(T)).GetComponent<T>();

		/// <summary>
		/// Switches the object off at once and returns it, so it can wrap a creation expression. A
		/// root switched off this way is no longer seen by the root lookup in Scenes.Go, which uses
		/// GameObject.Find.
		/// </summary>
		static GameObject Off(GameObject go) { go.SetActive(false); return go; }

		/// <summary>
		/// Adds a Button at the path and a "Text" child whose text is the button object's own name,
		/// for example "StartDutyButton". It does not set targetGraphic; the time buttons set it
		/// themselves.
		/// </summary>
		static Button Btn(object parent, string path, params Delegate[] calls)
		{
			Button b = C<Button>(parent, path);
			C<Text>(b, "Text").text = b.name;
			// Each delegate becomes its own persistent listener, in the order given and with no
			// argument. Listeners that need a fixed argument are added by the callers directly
			// with EngineHost.AddPersistentListener.
			foreach (Delegate call in calls) EngineHost.AddPersistentListener(b.onClick, call);
			return b;
		}

		// Row of a list: name, slot for the tag, the label's button, count or price.
		static GameObject Label(string name, Type script, string button)
		{
			// The row is made as a root (parent null) because it becomes a prefab; an active root
			// of the same name would be reused instead. The slot's counter is the Info text's
			// object. For example, Label("ShopLabel", typeof(ShopLabel), "Buy") makes a child
			// "Buy" whose button text reads "Buy".
			GameObject l = N(null, name, script);
			C<Text>(l, "Name");
			Slot slot = C<Slot>(l, "Slot");
			Btn(l, button);
			slot.counter = C<Text>(l, "Info").gameObject;
			return l;
		}

		static GameObject Tag(string name, Type script)
		{
			// A draggable tag template: a root with Image, LayoutElement, CanvasGroup,
			// TooltipTrigger and the given script, plus two Image children named Icon and xframe.
			GameObject tag = N(null, name, typeof(Image), typeof(LayoutElement), typeof(CanvasGroup), typeof(TooltipTrigger), script);
			C<Image>(tag, "Icon");
			C<Image>(tag, "xframe");
			return tag;
		}

		/// <summary>
		/// Builds eight templates (three tags, the empty seats panel, the seats panel, the squad
		/// panel and two list rows) and adds their prefabs to set, in the order of the final array.
		/// </summary>
		static void Prefabs(PrefabsSet set)
		{
			GameObject policeman = Tag("DragableTagPoliceman", typeof(DragableTagPoliceman));
			// One Image child for each of the eight portrait layers of a policeman tag.
			foreach (string part in new[] { "Head", "Neck", "Face", "Hair", "Beard", "Glasses", "Rank", "Hat" }) C<Image>(policeman, part);
			// personType is a non-public instance field, so it is set by reflection. If the field
			// is renamed, GetField returns null and this line throws.
			typeof(DragableTagPoliceman).GetField("personType", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(policeman.GetComponent<DragableTagPoliceman>(), C<Image>(policeman, "PersonType"));

			// The seats panel has one member slot and two equipment slots. Each gets a Frame image
			// child, and both equipment slots point back to the panel.
			PolicemanPanel seats = C<PolicemanPanel>(null, "PolicemanSlotsPanel");
			seats.memberSlot = C<PolicemanSlotSquad>(seats, "PolicemanSlot_1");
			seats.equipSlot1 = C<PolicemanEquipSlot>(seats, "EquipSlot_1");
			seats.equipSlot2 = C<PolicemanEquipSlot>(seats, "EquipSlot_2");
			foreach (Slot s in new Slot[] { seats.memberSlot, seats.equipSlot1, seats.equipSlot2 }) C<Image>(s, "Frame");
			seats.equipSlot1.policemanPanel = seats.equipSlot2.policemanPanel = seats;

			SquadPanel squad = N(null, "SquadPanel", typeof(Image), typeof(SquadPanel), typeof(EventTrigger)).GetComponent<SquadPanel>();
			squad.unitNo = C<Text>(squad, "UnitNo");
			SlotVehicleSquad vehicleSlot = C<SlotVehicleSquad>(squad, "VehicleSlot");
			vehicleSlot.squadPanel = squad;
			foreach (string part in new[] { "Bcg", "Icon", "Label" }) C<Image>(vehicleSlot, part);
			squad.policemanLabels = N(squad, "Members").transform;
			squad.warningMessage = C<Text>(squad, "Warning");
			// The squad's name field starts inactive.
			squad.inputField = Off(N(squad, "InputField", typeof(InputField))).GetComponent<InputField>();
			Btn(squad, "Remove", new UnityAction(squad.Destroy));
			// A click on the squad panel calls the method named "clicked" on this SquadPanel.
			// Delegate.CreateDelegate binds it by name and throws if no matching method exists.
			var click = new EventTrigger.Entry();
			EngineHost.AddPersistentListener(click.callback, Delegate.CreateDelegate(typeof(UnityAction<BaseEventData>), squad, "clicked"));
			squad.GetComponent<EventTrigger>().triggers.Add(click);

			// Each template goes through MakePrefab, and the returned prefab is wrapped in a
			// PrefabSetItem.
			foreach (GameObject p in new[] { Tag("DragableTag", typeof(DragableTag)), Tag("DragableTagInfrastructure", typeof(DragableTagInfrastructure)), policeman,
				N(null, "EmptyPolicemanSlotsPanel", typeof(Image)), seats.gameObject, squad.gameObject,
				Label("ResourcesLabel", typeof(ResourcesLabel), "Sell"), Label("ShopLabel", typeof(ShopLabel), "Buy") })
				set.Prefabs.Add(new PrefabSetItem(EngineHost.MakePrefab(p)));
		}

		// The duty: the top panel (start, save, load and back buttons, clock, news, reputation), the
		// time controls, the reports and units tabs, the zoom, the GPS pointer, the summary's lines, the
		// console; the units', reports' and rows' prefabs.
		static void Duty(GameManager game, PrefabsSet set)
		{
			// Every duty object lives under the "UIRoot (Duty)" root, which is made by the first
			// path that names it.
			game.topPanel = C<TopPanel>(null, "UIRoot (Duty)/TopPanel");
			game.topPanel.startDutyButton = Btn(game.topPanel, "StartDutyButton", new UnityAction(game.startDuty)).transform;
			// These three buttons get no listener here; the script added to each one gives the
			// button its action.
			Btn(game.topPanel, "BackButton").gameObject.AddComponent<BackButton>();
			Btn(game.topPanel, "SaveButton").gameObject.AddComponent<SaveButton>();
			Btn(game.topPanel, "LoadButton").gameObject.AddComponent<LoadButton>();
			// The clock and the news line start inactive and are also listed in gameHUD below.
			game.topPanel.clock = Off(N(game.topPanel, "Clock", typeof(Text), typeof(TimeLeft))).GetComponent<TimeLeft>();
			game.topPanel.newsTopPanel = Off(N(game.topPanel, "News", typeof(Text), typeof(NewsTopPanel))).GetComponent<NewsTopPanel>();
			GameObject time = Off(N(null, "UIRoot (Duty)/TimeControlPanel", typeof(Image), typeof(Animator), typeof(TimeControlPanelComponent)));
			time.GetComponent<TimeControlPanelComponent>().timeControlPanelAnimator = time.GetComponent<Animator>();
			// The buttons are in the order Pause, Play, Fast, so index i matches the speed 0, 1 or
			// 2 given below.
			TimeButton[] speeds = Array.ConvertAll(new[] { "Pause", "Play", "Fast" }, n => C<TimeButton>(time, n));
			for (int i = 0; i < speeds.Length; i++)
			{
				speeds[i].targetGraphic = speeds[i].gameObject.AddComponent<Image>();
				// Each button sets its own speed, then gets one setHightlight listener for every
				// button, with true only for itself. Clicking Fast (i = 2) calls setGameSpeed(2),
				// then false for Pause, false for Play and true for Fast.
				EngineHost.AddPersistentListener(speeds[i].onClick, new UnityAction<float>(game.setGameSpeed), new[] { 0f, 1f, 2f }[i]);
				foreach (TimeButton b in speeds)
					EngineHost.AddPersistentListener(speeds[i].onClick, new UnityAction<bool>(b.setHightlight), b == speeds[i]);
			}
			// A collapsible tab at "UIRoot (Duty)/" plus name, inactive, with the given script. It
			// has a 300×50 header whose button calls showHide, a 300×550 scroll view, and a
			// container 300 wide and 0 high, pivoted at the top so its rows grow downward. The
			// scrollbar starts off.
			TabScrollController Tab(string name, Type type)
			{
				TabScrollController tab = Off(N(null, "UIRoot (Duty)/" + name, typeof(TabScrollController), type)).GetComponent<TabScrollController>();
				// Closed, the header and the viewport (50 + 550) are below the fully open place.
				tab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -600);
				(tab.headerPanel = N(tab, "Header").GetComponent<RectTransform>()).sizeDelta = new Vector2(300, 50);
				tab.clicker = Btn(tab, "Header/Button", new UnityAction(tab.showHide));
				tab.unitsTab = N(tab, "Scroll", typeof(ScrollRect));
				tab.unitsTab.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 550);
				tab.container = N(tab.unitsTab, "Container").GetComponent<RectTransform>();
				tab.container.sizeDelta = new Vector2(300, 0);
				tab.container.pivot = new Vector2(0.5f, 1);
				tab.scrollbar = Off(N(tab, "Scrollbar"));
				return tab;
			}
			// The two tabs point at each other as linked panels; only the reports tab's script
			// gets its controller set.
			TabScrollController reports = Tab("ReportsTab", typeof(ReportsTab)), units = Tab("UnitsTab", typeof(UnitsTab));
			reports.GetComponent<ReportsTab>().tabController = reports;
			reports.linkedTabScrollPanel = units;
			units.linkedTabScrollPanel = reports;
			CameraZoomComponent zoom = Off(N(null, "UIRoot (Duty)/Zoom", typeof(CameraZoomComponent))).GetComponent<CameraZoomComponent>();
			zoom.testText = C<Text>(zoom, "Level");
			Btn(zoom, "ZoomIncrease", new UnityAction(zoom.ZoomIncrease));
			Btn(zoom, "ZoomDecrease", new UnityAction(zoom.ZoomDecrease));
			// Camera.main finds the camera Build tagged "MainCamera" before calling Duty, so that
			// tag step must come first.
			Camera.main.orthographicSize = 50;
			// All eight HUD objects are inactive at this point: the time panel, both tabs, the
			// clock, the news, the zoom, the Info text and the new-report panel.
			C<GUIGameManager>(null, "UIRoot (Duty)").gameHUD = new[] { time, reports.gameObject, units.gameObject, game.topPanel.clock.gameObject, game.topPanel.newsTopPanel.gameObject,
				zoom.gameObject, Off(N(game.topPanel, "Info", typeof(Text), typeof(InfoPanel))), Off(N(null, "UIRoot (Duty)/NewReportPanel", typeof(Animator), typeof(NewReportPanelComponent))) };
			// The GPS pointer over the map, with the location's debug lines.
			LocalizationFollowComponent gps = C<LocalizationFollowComponent>(null, "LocalizationFollow");
			// The pointer starts off; the two debug Texts show latitude and longitude.
			gps.pointer = Off(N(gps, "Pointer", typeof(Image)));
			gps.latTestText = C<Text>(gps, "Lat");
			gps.lonTestText = C<Text>(gps, "Lon");

			// dutySummary is created by Build before Duty runs; Duty would throw on a null summary
			// here.
			game.dutySummary.AddComponent<StatisticsPanel>();
			foreach (string text in new[] { "Resolved", "Failed", "Cash", "Reputation", "Officers", "Statistics/Tickets/Value" })
				C<Text>(game.dutySummary, text);
			// The OK button hides the summary by calling SetActive with the fixed argument false.
			EngineHost.AddPersistentListener(Btn(game.dutySummary, "OK").onClick, new UnityAction<bool>(game.dutySummary.SetActive), false);

			// The console panel starts off, and its input field draws with the Text child set as
			// textComponent.
			ConsoleManager console = C<ConsoleManager>(null, "Console");
			console.consolePanel = Off(N(console, "Canvas/ConsolePanel", typeof(Image))).transform;
			C<InputField>(console.consolePanel, "InputPanel/InputField").textComponent = C<Text>(console.consolePanel, "InputPanel/InputField/Text");
			Btn(console.consolePanel, "InputPanel/Button");
			C<Text>(console.consolePanel, "TextField/Image/Message");
			N(null, "RadioController", typeof(AudioSource), typeof(RadioControllerNew));
			// The tutorial object holds both the TutorialManager and the Text it uses as its hint.
			C<TutorialManager>(null, "UIRoot (Duty)/Tutorial").hint = C<Text>(null, "UIRoot (Duty)/Tutorial");
			// The career events' sound and the camera rig they shake.
			N(null, "ScenarioEventBehaviour", typeof(AudioSource), typeof(global::Assets.Scripts.GameLogic.ScenarioEventBehaviour));
			// Making "CameraWork/Shake" first also creates the CameraWork root, so the next line
			// finds that root and only adds the CameraWork script; the Shake child already exists
			// when the script is attached.
			N(null, "CameraWork/Shake", typeof(Animator));
			N(null, "CameraWork", typeof(CameraWork));

			// The police unit template: movement, path seeking, info and visual scripts on one
			// root, with status, siren, seat and bubble children. The bubble starts inactive.
			GameObject unit = N(null, "PoliceBase", typeof(PoliceBase), typeof(PoliceBehaviourComponent), typeof(GroundFollower), typeof(Seeker), typeof(PoliceInfo), typeof(PoliceVisual));
			PoliceVisual look = unit.GetComponent<PoliceVisual>();
			look.statusIcon = C<SpriteRenderer>(unit, "StatusIcon");
			look.syrene = C<SpriteRenderer>(unit, "Syrene");
			look.seats = C<Text>(unit, "Seats");
			look.bubble = Off(N(unit, "Bubble", typeof(Text))).GetComponent<Text>();
			N(unit, "Tag");
			N(unit, "Collider", typeof(Collider), typeof(PoliceCollider));
			// The report template: its own behaviour and visual scripts plus the same
			// GroundFollower and Seeker as a unit.
			GameObject report = N(null, "ReportBase", typeof(ReportBase), typeof(ReportBehaviourComponent), typeof(GroundFollower), typeof(Seeker), typeof(ReportVisual));
			report.GetComponent<ReportVisual>().icon = C<SpriteRenderer>(report, "Icon");
			// The report's and the station's colliders reach the road node nearest their place.
			N(report, "Collider", typeof(Collider)).GetComponent<Collider>().radius = 20f;
			// The station template, with an icon and an input collider of radius 20.
			ObjectBase station = N(null, "ObjectBase", typeof(ObjectBase)).GetComponent<ObjectBase>();
			station.icon = C<SpriteRenderer>(station, "Icon");
			N(station, "Collider", typeof(Collider), typeof(ObjectInput)).GetComponent<Collider>().radius = 20f;
			// The path line: the LineRenderer is linked to the script, and an Ending child marks
			// the end.
			RoadScript line = N(null, "PathLine", typeof(LineRenderer), typeof(RoadScript)).GetComponent<RoadScript>();
			line.line = line.GetComponent<LineRenderer>();
			line.lineEnding = N(line, "Ending").transform;
			// The report row is 300×80, with a preferred height of 80 so a layout group stacks the
			// rows 80 apart.
			ReportPanel row = N(null, "ReportPanel", typeof(Image), typeof(ReportPanel)).GetComponent<ReportPanel>();
			row.gameObject.AddComponent<LayoutElement>().preferredHeight = 80;
			row.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 80);
			row.reportNo = C<Text>(row, "ReportNo");
			row.reportIcon = C<Image>(row, "Icon");
			row.time = C<Text>(row, "Time");
			// The unit row: name, status text and status icon.
			UnitPanel unitRow = N(null, "UnitPanel", typeof(Image), typeof(UnitPanel)).GetComponent<UnitPanel>();
			unitRow.unitName = C<Text>(unitRow, "Name");
			unitRow.status = C<Text>(unitRow, "Status");
			unitRow.statusIcon = C<Image>(unitRow, "StatusIcon");
			// These six templates are added after the eight from Prefabs, because Build fills the
			// set before calling Duty.
			foreach (GameObject p in new[] { unit, report, station.gameObject, line.gameObject, row.gameObject, unitRow.gameObject })
				set.Prefabs.Add(new PrefabSetItem(EngineHost.MakePrefab(p)));
		}

		/// <summary>
		/// The builder registered for "Game". The first numbered steps set up the shared pieces
		/// that Prefabs and Duty use, and the last ones build the call, management and assignment
		/// screens.
		/// </summary>
		public static void Build()
		{
			C<Camera>(null, "Main Camera").tag = "MainCamera";
			N(null, "EventSystem", typeof(EventSystem));
			// The path finder gets one RoadGraph added to its graphs.
			C<AstarPath>(null, "AstarPath").graphs.Add(new RoadGraph());
			// The database holds one PrefabsSet, and both Prefabs and Duty fill that set at index
			// 0.
			PrefabsDatabase prefabs = C<PrefabsDatabase>(null, "PrefabsDatabase");
			prefabs.PrefabsSources.Add(C<PrefabsSet>(prefabs, "PrefabsSet"));
			Prefabs(prefabs.PrefabsSources[0]);
			N(null, "GameContent", typeof(PreferencesEdit), typeof(GameContent), typeof(UnitsColors), typeof(DragHandeler), typeof(MapDownloader), typeof(AchievementManager));

			// The pop-up and alert panels start off; the message, OK, Cancel and cities container
			// sit under the pop-up.
			PopUpManager popUps = C<PopUpManager>(null, "PopUpManager");
			popUps.alertPanel = Off(N(popUps, "Canvas/AlertPanel", typeof(Image)));
			popUps.popUp = Off(N(popUps, "Canvas/PopUp", typeof(Image)));
			popUps.message = C<Text>(popUps.popUp, "Message");
			popUps.okButton = Btn(popUps.popUp, "OK");
			popUps.cancelButton = Btn(popUps.popUp, "Cancel");
			popUps.citiesContainer = N(popUps.popUp, "Cities").transform;

			GameManager game = C<GameManager>(null, "GameManager");
			game.dutySummary = Off(N(null, "UIRoot (Duty)/DutySummary"));
			Duty(game, prefabs.PrefabsSources[0]);

			// The call: the ringing button answers into the report window's talk panel.
			ReportWindow window = C<ReportWindow>(null, "UIRoot (Duty)/ReportWindow");
			Btn(window, "Close", new UnityAction(window.Hide));
			Btn(window, "CallAll", new UnityAction(window.callAll));
			TalkDetailsPanel talk = window.talkDetailsPanel = C<TalkDetailsPanel>(window, "TalkDetailsPanel");
			talk.talk = C<Text>(talk, "Talk");
			talk.options = N(talk, "Options").transform;
			// Btn(null, ...) makes a root "TalkButton" whose Text child reads "TalkButton".
			// MakePrefab returns the TalkButton component of the prefab, and its text field is
			// then filled from the prefab's child Text.
			talk.optionPrefab = EngineHost.MakePrefab(Btn(null, "TalkButton").gameObject.AddComponent<TalkButton>());
			talk.optionPrefab.text = talk.optionPrefab.GetComponentInChildren<Text>();
			// The address panel is a child of the window but is referenced by the talk panel.
			AddressPanel address = talk.addressPanel = C<AddressPanel>(window, "AddressPanel");
			address.header = C<Text>(address, "Header");
			address.street = C<Text>(address, "Street");
			address.lonlat = C<Text>(address, "LonLat");
			address.slider = C<Slider>(address, "Slider");
			// The window is switched off only after all its children are made.
			Off(window.gameObject);
			// The ringing button gets NewCallButton, is linked to the report window and calls
			// answer on click. It is hidden once its animated panel exists.
			Button ring = Btn(null, "UIRoot (Duty)/NewCallButton");
			game.newCallButton = ring.gameObject.AddComponent<NewCallButton>();
			game.newCallButton.reportWindow = window;
			EngineHost.AddPersistentListener(ring.onClick, new UnityAction(game.newCallButton.answer));
			N(ring, "NewCallPanel", typeof(Animator), typeof(NewCallPanelComponent));
			Off(ring.gameObject);

			ManagmentManager m = C<ManagmentManager>(null, "UIRoot (Management)");
			Transform canvas = m.Canvas = N(m, "Canvas").transform;
			m.cashButton = Btn(canvas, "CashButton");
			GameObject resources = N(canvas, "Resources", typeof(AllResources));
			// Each shop or resource panel keeps its "Grid" child as the container the management
			// code fills. The shops hang under the canvas, the owned resources under Resources,
			// and the squads under a ScrollRect that also holds the add-squad button.
			Transform Grid(GameObject panel) => N(panel, "Grid").transform;
			m.VehicleShop = Grid(m.ShopPanel = N(canvas, "ShopPanel"));
			m.EquipmentShop = Grid(m.EquipmentShopPanel = N(canvas, "EquipmentShopPanel"));
			m.PolicemanShop = Grid(m.PolicemanRec = N(canvas, "PolicemanRec"));
			m.InfrastructureShop = Grid(m.InfrastructurePanel = N(canvas, "InfrastructurePanel"));
			m.VehiclesGrid = Grid(m.VehiclePanel = N(resources, "VehiclePanel"));
			m.EquipmentGrid = Grid(m.EquipmentPanel = N(resources, "EquipmentPanel"));
			m.PolicemanGrid = Grid(m.PolicemanPanel = N(resources, "PolicemanPanel"));
			m.SquadsGrid = Grid(m.SquadList = N(canvas, "SquadList", typeof(ScrollRect)));
			Btn(m.SquadList, "AddSquadButton", new UnityAction(m.addSquad));
			N(canvas, "Market", typeof(Image), typeof(Market));
			foreach (string service in new[] { "police", "medical", "fire" })
			{
				// Each filter toggle starts on and calls filter with its fixed service name, for
				// example "fire", not with the toggle's bool value.
				Toggle toggle = N(canvas, "Filters/" + service, typeof(Toggle), typeof(Filter)).GetComponent<Toggle>();
				toggle.isOn = true;
				EngineHost.AddPersistentListener(toggle.onValueChanged, new UnityAction<string>(toggle.GetComponent<Filter>().filter), service);
			}

			AssignmentManager assignment = C<AssignmentManager>(null, "UIRoot (Assignment)");
			m.UIRootAssignment = assignment.transform;
			// The return button calls assignment.Hide, then turns the management root back on with
			// SetActive(true), in that order.
			Button back = Btn(assignment, "Canvas/ReturnButton", new UnityAction(assignment.Hide));
			EngineHost.AddPersistentListener(back.onClick, new UnityAction<bool>(m.gameObject.SetActive), true);
			C<Text>(assignment, "Canvas/InfoMessage/Text");
			Off(N(assignment, "Canvas/Auto"));
			N(assignment, "Canvas/InfraPanel", typeof(InfraPanel));
			Btn(assignment, "Canvas/InfraPanel/Panel/ViewMap");
			// The assignment root is switched off last: the root lookup uses GameObject.Find,
			// which misses inactive objects, so a later path under it would make a second root.
			Off(assignment.gameObject);

			// The management pager of the portrait layout, off in landscape.
			ScreenOrientationComponent orientation = C<ScreenOrientationComponent>(null, "ScreenOrientation");
			// The orientation has no layout pairs here. Its portrait mode maps only the MANAGEMENT
			// id to the pager, which slides the management canvas and starts with no pages.
			orientation.layoutsContainer = new Layout[0];
			orientation.infoText = C<Text>(orientation, "Info");
			SlidingPanelComponent pager = C<SlidingPanelComponent>(orientation, "ManagementPager");
			pager.container = N(pager, "Container", typeof(HorizontalLayoutGroup));
			pager.containerCanvas = canvas.gameObject;
			pager.pages = new PageDescription[0];
			orientation.portrait = new PortraitMode { behaviours = new[] { new PortraitComponent { id = PortraitMode.ID.MANAGEMENT, component = pager } } };
		}
	}
}
