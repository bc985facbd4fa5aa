/*
 * Builds the menu scene in code and registers both scene builders with EngineHost under "Menu" and
 * "Game". Objects are found or made by slash paths through Go, which the game scene's builder also
 * uses; then the scripts' fields are set and persistent listeners attached, with fixed arguments
 * where needed. Objects that must start inactive go through Hide into a static list during
 * BuildMenu and are switched off together at its end, after every lookup and prefab step.
 * Landscape and portrait variants are built as pairs named "X" and "XMobile", and the Layout list
 * at the end pairs them by that suffix. The menu's prefabs are built as roots and turned into
 * prefabs before the canvas is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using LocalizationEditor;
using Call911.Assets;
using Call911.GUI;
using Call911.Managers;
using Call911.View.Utils;

namespace Call911.Example
{
	/// <summary>
	/// The scenes as the engine would load them: objects named as the scripts' Find paths expect,
	/// fields set as the inspector would, buttons wired to the methods the inspector would wire.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Program calls this before loading "Menu", so both names must be registered by then.
		/// </summary>
		public static void Register()
		{
			EngineHost.RegisterScene("Menu", BuildMenu);
			EngineHost.RegisterScene("Game", GameScene.Build);
		}

		// objects that start inactive; switched off when the scene is complete
		static readonly List<GameObject> hidden = new List<GameObject>();

		/// <summary>
		/// Always makes a new root with a RectTransform; unlike Go, it never reuses an existing
		/// object of the same name.
		/// </summary>
		static GameObject Root(string name, params Type[] components)
		{
			GameObject go = new GameObject(name, typeof(RectTransform));
			foreach (Type c in components) go.AddComponent(c);
			return go;
		}

		/// <summary>The UI object at path under parent (null for a root), made with its missing parents.</summary>
		internal static GameObject Go(Transform parent, string path, params Type[] components)
		{
			// Walks the path one part at a time from parent; a null parent means the walk starts
			// among the roots.
			Transform t = parent;
			foreach (string part in path.Split('/'))
			{
				// At the top, GameObject.Find("/" + part) matches only an active root of exactly
				// that name. Below it, Transform.Find looks at direct children, inactive ones
				// included. Go(c, "MainMenu/CareerButton") makes MainMenu once, and
				// "MainMenu/FreeGameButton" then reuses it.
				Transform next = t == null ? GameObject.Find("/" + part)?.transform : t.Find(part);
				if (next == null)
				{
					next = new GameObject(part, typeof(RectTransform)).transform;
					// A missing part gets a RectTransform and keeps its local layout under the new
					// parent (worldPositionStays false); with t null it stays a root.
					next.SetParent(t, false);
				}
				t = next;
			}
			// Components are added to the last object even if it already existed, so a repeated
			// call adds them again.
			foreach (Type c in components) t.gameObject.AddComponent(c);
			return t.gameObject;
		}

		static T Hide<T>(T obj) where T : UnityEngine.Object
		{
			// Records the object, or the object of a component, for switching off at the end of
			// BuildMenu, and returns the argument unchanged so it can wrap an expression. An
			// argument that is neither a GameObject nor a Component throws here.
			hidden.Add(obj as GameObject ?? (obj as Component).gameObject);
			return obj;
		}

		/// <summary>A Text; with a key, the localization plug-in fills it.</summary>
		static Text Label(Transform parent, string path, string key = null)
		{
			GameObject go = Go(parent, path, typeof(Text));
			// Any non-null key adds LELocalize, including the empty key BadgePanel passes.
			if (key != null)
				go.AddComponent<LELocalize>().localized_string_key = key;
			return go.GetComponent<Text>();
		}

		static Button Btn(Transform parent, string path, string key)
		{
			// The Image is the button's target graphic, and the "Text" child carries the
			// localization key.
			GameObject go = Go(parent, path, typeof(Image), typeof(Button));
			Button b = go.GetComponent<Button>();
			b.targetGraphic = go.GetComponent<Image>();
			Label(go.transform, "Text", key);
			return b;
		}

		/// <summary>
		/// Reads the "Text" child that Btn creates; a button without it throws here.
		/// </summary>
		static Text TextOf(Button b) => b.transform.Find("Text").GetComponent<Text>();

		/// <summary>
		/// The fixed arguments go with the listener, as with setCareerMode(true) or
		/// setDifficulty(level).
		/// </summary>
		static void On(UnityEventBase e, Delegate call, params object[] args) => EngineHost.AddPersistentListener(e, call, args);

		/// <summary>A window (starts closed); its back button closes it through the menu manager.</summary>
		static GameObject Window(Transform parent, string path, bool backButton = true)
		{
			// A window starts hidden. Its back button gets a MobileMenuButtonComponent but no
			// listener from here.
			GameObject w = Hide(Go(parent, path, typeof(Image)));
			if (backButton)
				Btn(w.transform, "BackButton", "Menu.button.back").gameObject.AddComponent<MobileMenuButtonComponent>();
			return w;
		}

		/// <summary>Objects of a window that the landscape and portrait variants share (single fields):
		/// moved into whichever variant opens.</summary>
		static void Share(GameObject shared, params GameObject[] windows)
		{
			// Each window's switch list is replaced by a list holding only the shared object.
			foreach (GameObject w in windows)
				w.AddComponent<GameObjectSwitchComponent>().objectsList = new[] { shared };
		}

		public static void BuildMenu()
		{
			// Empties the list so a second build starts with no objects left over.
			hidden.Clear();
			Sprite gradient = Resources.Load<Sprite>("Game UI/MenuGradientsBcgrnd");

			// The menu camera sits at z -10 with its blur off.
			GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(MainCamera), typeof(BlurOptimized), typeof(BcgControll));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 0, -10);
			cam.GetComponent<BlurOptimized>().enabled = false;
			new GameObject("EventSystem", typeof(EventSystem));
			new GameObject("MenuAudio", typeof(MenuAudio), typeof(AudioSource)).GetComponent<AudioSource>().loop = true;

			// One "Managers" object holds every manager script of the menu.
			GameObject managers = new GameObject("Managers", typeof(Preferences), typeof(PreferencesEdit), typeof(GameContent),
				typeof(PrefabsDatabase), typeof(PrefabsPool), typeof(PlayerProfileManager), typeof(MapDownloader), typeof(ExternalAssetsManager),
				typeof(ScenarioManager), typeof(InAppPurchaseComponent), typeof(GooglePlayGamesComponent), typeof(AchievementManager),
				typeof(Screenshoter), typeof(MobileMenuManager), typeof(MobileDebuggerComponent), typeof(ScreenOrientationComponent),
				typeof(LayoutsSwitchComponent));
			managers.GetComponent<PreferencesEdit>().gameVersion = "1.0";
			// both keep themselves over scene loads, so each is a root of its own
			new GameObject("AssetBundleManager", typeof(AssetBundleManager));
			new GameObject("AssetDLCManager", typeof(AssetDLCManager));

			// The database has one prefab set, and the pool and database point at each other.
			PrefabsDatabase db = managers.GetComponent<PrefabsDatabase>();
			PrefabsSet set = Go(managers.transform, "Prefabs", typeof(PrefabsSet)).GetComponent<PrefabsSet>();
			db.PrefabsSources.Add(set);
			db.Pool = managers.GetComponent<PrefabsPool>();
			db.Pool.DatabaseToInitialize = db;
			// Five prefabs are built as roots. Children they pass to Hide are recorded now but
			// switched off only at the end, after MakePrefab has run.
			foreach (GameObject prefab in new[] { CityTag(), Tag("LanguageButton"), Tag("DetectedCityTag"), BadgePanel(), CityPage() })
				set.Prefabs.Add(new PrefabSetItem(EngineHost.MakePrefab(prefab)));

			GameObject canvas = Root("Canvas", typeof(GUIMenuManager), typeof(TipManager), typeof(PopUpManager), typeof(RateUsComponent), typeof(ButtonActions), typeof(ErrorMailComponent));
			Transform c = canvas.transform;
			GUIMenuManager gmm = canvas.GetComponent<GUIMenuManager>();
			ButtonActions actions = canvas.GetComponent<ButtonActions>();
			ScreenOrientationComponent orientation = managers.GetComponent<ScreenOrientationComponent>();
			AchievementManager achievements = managers.GetComponent<AchievementManager>();

			gmm.backgroundSprites = Go(c, "BackgroundSprites", typeof(Image));
			gmm.backgroundSpritesMobile = Hide(Go(c, "BackgroundSpritesMobile", typeof(Image)));
			gmm.backgroundEffects = Go(c, "BackgroundEffects", typeof(Image));
			gmm.backgroundEffectsMobile = Hide(Go(c, "BackgroundEffectsMobile", typeof(Image)));
			gmm.backgroundWindow = Hide(Go(c, "WindowBackground", typeof(Image)));

			// main menu: landscape and portrait
			string[] entries = { "Career", "FreeGame", "Continue", "Credits", "Extensions", "Achievements", "Options", "Orientation", "Quit" };
			// Both arrays share one index per entry: 0 Career, 2 Continue, 5 Achievements, 6
			// Options, 7 Orientation, 8 Quit. The code below depends on those positions. The keys
			// follow the entry, as in "Menu.button.Career".
			Button[] land = entries.Select(e => Btn(c, "MainMenu/" + e + "Button", "Menu.button." + e)).ToArray();
			Button[] port = entries.Select(e => Btn(c, "MainMenuMobile/" + e + "Button", "Menu.button." + e)).ToArray();
			// port[0]'s parent is MainMenuMobile, so the whole portrait menu starts hidden.
			Hide(port[0].transform.parent.gameObject);
			Go(c, "MainMenu/Version", typeof(Text), typeof(VersionDisplay));
			gmm.careerButton = land[0]; gmm.freeGameButton = land[1]; gmm.continueButton = land[2]; gmm.creditsButton = land[3]; gmm.extensionsButton = land[4];
			gmm.careerButtonMobile = port[0]; gmm.freeGameButtonMobile = port[1]; gmm.continueButtonMobile = port[2]; gmm.creditsButtonMobile = port[3]; gmm.extensionsButtonMobile = port[4];
			gmm.continueButtonText = TextOf(land[2]);
			gmm.continueButtonTextMobile = TextOf(port[2]);
			achievements.achievementButton = land[5];
			achievements.achievementButtonMobile = port[5];
			foreach (Button[] menu in new[] { land, port })
			{
				// The orientation and quit entries work the same in both menus.
				On(menu[7].onClick, new UnityAction(orientation.orientationCamera_Click));
				On(menu[8].onClick, new UnityAction(actions.QuitGame));
			}

			// career: short or long, then the campaign pages
			foreach (string m in new[] { "", "Mobile" })
			{
				Transform w = Window(c, "CareerModeWindow" + m).transform;
				// "Short" calls setCareerMode(true) and "Long" calls it with false, in both the
				// plain and the Mobile window.
				On(Btn(w, "ShortButton", "Menu.button.careerShort").onClick, new UnityAction<bool>(gmm.setCareerMode), true);
				On(Btn(w, "LongButton", "Menu.button.careerLong").onClick, new UnityAction<bool>(gmm.setCareerMode), false);
			}
			// The loop kept no references, so both windows are found again by name under the
			// canvas.
			gmm.careerModeWindow = c.Find("CareerModeWindow").gameObject;
			gmm.careerModeMobileWindow = c.Find("CareerModeWindowMobile").gameObject;
			// Each career window is the parent of a Pages CityWindow. The two pages point at each
			// other, and the window fields take the Pages' parent objects.
			gmm.cityWindow = CareerWindow(c, "CareerWindow");
			gmm.cityWindowMobile = CareerWindow(c, "CareerWindowMobile");
			gmm.cityWindow.synchronizedWindow = gmm.cityWindowMobile;
			gmm.cityWindowMobile.synchronizedWindow = gmm.cityWindow;
			gmm.careerWindow = gmm.cityWindow.transform.parent.gameObject;
			gmm.careerWindowMobile = gmm.cityWindowMobile.transform.parent.gameObject;

			// free game: city search and the list of downloaded cities
			gmm.freeGameWindow = Window(c, "FreeGameWindow");
			gmm.freeGameMobileWindow = Window(c, "FreeGameWindowMobile");
			foreach (GameObject w in new[] { gmm.freeGameWindow, gmm.freeGameMobileWindow })
			{
				// Both free-game windows get their own search toggle, which calls setSearchTowns
				// with the toggle's value.
				SingleGameWindow single = w.AddComponent<SingleGameWindow>();
				single.searchTownsToggle = Go(w.transform, "SearchTownsToggle", typeof(Toggle)).GetComponent<Toggle>();
				Label(single.searchTownsToggle.transform, "Label", "FreeGame.Toggle.searchTowns");
				On(single.searchTownsToggle.onValueChanged, new UnityAction<bool>(single.setSearchTowns));
			}
			// The search, list and image are built only in the landscape window; Share lets both
			// windows show them.
			Transform free = Go(gmm.freeGameWindow.transform, "FreeGame").transform;
			InputField field = Go(free, "CityField", typeof(Image), typeof(InputField)).GetComponent<InputField>();
			// One Text serves as the field's display and as the ButtonActions city field.
			actions.cityField = field.textComponent = Label(field.transform, "Text");
			On(Btn(free, "SearchButton", "FreeGame.Button.Search").onClick, new UnityAction(actions.FindCity));
			ScrollRect list = Go(free, "CityList", typeof(ScrollRect)).GetComponent<ScrollRect>();
			list.content = (RectTransform)Go(list.transform, "Content").transform;
			// The menu manager and ButtonActions share the same list content.
			gmm.citiesList = actions.citiesList = list.content;
			CityImage image = Go(free, "CityImage", typeof(CityImage)).GetComponent<CityImage>();
			image.text = Label(image.transform, "Name", "menu.singlegame.selectCity");
			image.dest = Go(image.transform, "Image", typeof(Image)).GetComponent<Image>();
			// The loaded gradient is both the shown sprite and the default loader sprite.
			image.dest.sprite = image.defaultLoader = gradient;
			Share(free.gameObject, gmm.freeGameWindow, gmm.freeGameMobileWindow);

			// credits
			gmm.creditsWindow = Window(c, "CreditsWindow");
			gmm.creditsWindowMobile = Window(c, "CreditsWindowMobile");
			// The credits text is built only in the landscape window and shared with the portrait
			// one.
			gmm.creditsContainer = Go(gmm.creditsWindow.transform, "Credits", typeof(ScrollRect)).GetComponent<ScrollRect>();
			gmm.creditsContainer.content = (RectTransform)Go(gmm.creditsContainer.transform, "Content").transform;
			Label(gmm.creditsContainer.content, "Text", "Menu.credits.text");
			Share(gmm.creditsContainer.gameObject, gmm.creditsWindow, gmm.creditsWindowMobile);

			// extensions store
			gmm.extensionsWindow = Window(c, "ExtensionsWindow");
			// The store has only a landscape window, with two products and a version display.
			ExtensionsWindow store = gmm.extensionsWindow.AddComponent<ExtensionsWindow>();
			store.firstResponseDLC = Product(gmm.extensionsWindow.transform, "FirstResponse");
			store.specialResourcesDLC = Product(gmm.extensionsWindow.transform, "SpecialResources");
			store.versionDisplay = Go(gmm.extensionsWindow.transform, "Version", typeof(Text), typeof(VersionDisplay)).GetComponent<VersionDisplay>();

			// achievements (the manager wires its back buttons)
			achievements.achievementsWindow = Window(c, "AchievementsWindow", false);
			achievements.achievementsWindowMobile = Window(c, "AchievementsWindowMobile", false);
			achievements.backButton = Btn(achievements.achievementsWindow.transform, "BackButton", "Menu.button.back");
			achievements.backButtonMobile = Btn(achievements.achievementsWindowMobile.transform, "BackButton", "Menu.button.back");
			// The badge grid is built once, in the landscape window, and shared.
			achievements.badgesGrid = Go(achievements.achievementsWindow.transform, "Badges");
			Share(achievements.badgesGrid, achievements.achievementsWindow, achievements.achievementsWindowMobile);

			// options (the language list is found by its path under the menu manager)
			gmm.options = Options(c, "CanvasOverlay/OptionsWindow", gmm);
			gmm.optionsMobile = Options(c, "CanvasOverlay/OptionsWindowMobile", gmm);
			// Only the landscape options get this path.
			Go(gmm.options.transform, "LanguagePanel/LanguageList");
			foreach (Button[] menu in new[] { land, port })
			{
				// The Options entries get a component that names both options windows instead of a
				// click listener.
				MobileMenuButtonComponent opens = menu[6].gameObject.AddComponent<MobileMenuButtonComponent>();
				opens.landscapeWindow = gmm.options.gameObject;
				opens.portraitWindow = gmm.optionsMobile.gameObject;
			}

			// tip of the day and loader: the first Text under each shows the message
			TipManager tips = canvas.GetComponent<TipManager>();
			// Each out argument stores that overlay's button in TipManager.
			tips.tipsCount = 5;
			tips.tip = Overlay(c, "Tip", "CloseTipButton", "tip.close", out tips.closeTipButton);
			tips.tipMobile = Overlay(c, "TipMobile", "CloseTipButton", "tip.close", out tips.closeTipButtonMobile);
			tips.loader = Overlay(c, "Loader", "AbortButton", "popup.loader.abort", out tips.abortButton);
			tips.loaderMobile = Overlay(c, "LoaderMobile", "AbortButton", "popup.loader.abort", out tips.abortButtonMobile);

			// popups (their managers wire their own buttons)
			PopUpManager popups = canvas.GetComponent<PopUpManager>();
			// The pop-up root and its alert panel are both hidden, and so is the cities list under
			// it.
			popups.popUp = Hide(Go(c, "PopUp"));
			popups.alertPanel = Hide(Go(popups.popUp.transform, "AlertPanel", typeof(Image)));
			popups.message = Label(popups.alertPanel.transform, "Message");
			popups.okButton = Btn(popups.alertPanel.transform, "OkButton", "popup.button.ok");
			popups.cancelButton = Btn(popups.alertPanel.transform, "CancelButton", "popup.button.cancel");
			popups.citiesContainer = Hide(Go(popups.alertPanel.transform, "CitiesList")).transform;
			// The rate-us dialog has its own hidden root, with a message and three buttons.
			RateUsComponent rate = canvas.GetComponent<RateUsComponent>();
			rate.popUp = Hide(Go(c, "RateUs"));
			rate.alertPanel = Hide(Go(rate.popUp.transform, "AlertPanel", typeof(Image)));
			Label(rate.alertPanel.transform, "Message", "rateus.message");
			rate.rateUsButton = Btn(rate.alertPanel.transform, "RateButton", "rateus.rate");
			rate.rateLaterButton = Btn(rate.alertPanel.transform, "LaterButton", "rateus.later");
			rate.rateNeverButton = Btn(rate.alertPanel.transform, "NeverButton", "rateus.never");
			// The error-report button sits inside the credits container, so it moves with the
			// shared credits.
			On(Btn(gmm.creditsContainer.transform, "ReportButton", "Menu.button.report").onClick, new UnityAction(canvas.GetComponent<ErrorMailComponent>().sendErrorLog));

			// developer console and the debugger overlay
			GameObject console = Root("Console", typeof(ConsoleManager));
			// The console is a separate root; its panel starts hidden, with an input field, a
			// submit button and a message line.
			Transform panel = Hide(Go(console.transform, "Canvas/ConsolePanel", typeof(Image))).transform;
			console.GetComponent<ConsoleManager>().consolePanel = panel;
			InputField input = Go(panel, "InputPanel/InputField", typeof(Image), typeof(InputField)).GetComponent<InputField>();
			input.textComponent = Label(input.transform, "Text");
			Btn(panel, "InputPanel/Button", "console.submit");
			Label(panel, "TextField/Image/Message");
			// The debugger overlay starts hidden. It holds the frame, volume and orientation texts
			// and a button that switches the console.
			GameObject debugger = Hide(Go(c, "Debugger", typeof(FPSComponent), typeof(DebuggerInfoComponent)));
			debugger.GetComponent<FPSComponent>().testText1 = Label(debugger.transform, "Fps");
			debugger.GetComponent<FPSComponent>().testText2 = Label(debugger.transform, "FrameTime");
			debugger.GetComponent<DebuggerInfoComponent>().soundVolumeText = Label(debugger.transform, "SoundVolume");
			debugger.GetComponent<DebuggerInfoComponent>().musicVolumeText = Label(debugger.transform, "MusicVolume");
			orientation.infoText = Label(debugger.transform, "Orientation");
			On(Btn(debugger.transform, "ConsoleButton", "console.switch").onClick, new UnityAction(console.GetComponent<ConsoleManager>().switchButton_Click));
			managers.GetComponent<MobileDebuggerComponent>().debugger = new[] { debugger };

			// landscape/portrait pairs; the windows Escape closes
			Layout[] layouts = new[] { "MainMenu", "BackgroundSprites", "BackgroundEffects", "CareerModeWindow", "CareerWindow", "FreeGameWindow",
				"CreditsWindow", "AchievementsWindow", "CanvasOverlay/OptionsWindow", "Tip", "Loader" }
				.Select(n => new Layout { landscape = c.Find(n).gameObject, portrait = c.Find(n + "Mobile").gameObject }).ToArray();
			// Eleven pairs, each built with c.Find(n) and c.Find(n + "Mobile"). For
			// "CanvasOverlay/OptionsWindow" the suffix lands on the last part. A name without both
			// variants throws, and both components get the same array.
			managers.GetComponent<LayoutsSwitchComponent>().layoutsContainer = layouts;
			orientation.layoutsContainer = layouts;
			orientation.portrait = new PortraitMode { behaviours = new PortraitComponent[0] };
			// Skip(3).Take(6) keeps CareerModeWindow through CanvasOverlay/OptionsWindow. Each
			// adds its landscape and then its portrait object, giving 12, and the extensions
			// window makes 13.
			managers.GetComponent<MobileMenuManager>().layoutsList = layouts.Skip(3).Take(6).SelectMany(l => new[] { l.landscape, l.portrait })
				.Append(gmm.extensionsWindow).ToArray();

			// Switched off only now, after the layout lookups and the prefab steps above.
			foreach (GameObject go in hidden)
				go.SetActive(false);
			// Clears the list again so it holds no scene objects between builds.
			hidden.Clear();
		}

		static CityWindow CareerWindow(Transform c, string name)
		{
			// A career window has no back button. Its Pages ScrollRect scrolls the Content that
			// CityWindow fills, using the "City" prefab that CityPage builds.
			Transform w = Window(c, name, false).transform;
			CityWindow pages = Go(w, "Pages", typeof(ScrollRect), typeof(CityWindow)).GetComponent<CityWindow>();
			pages.screensContainer = (RectTransform)Go(pages.transform, "Content").transform;
			pages.GetComponent<ScrollRect>().content = pages.screensContainer;
			pages.cityPrefabName = "City";
			pages.prevButton = Btn(w, "PrevButton", "Menu.button.prev");
			pages.nextButton = Btn(w, "NextButton", "Menu.button.next");
			return pages;
		}

		static PaidProductUI Product(Transform window, string name)
		{
			// Each product gets a title and a description under "Extensions." plus its name. The
			// buy and info buttons, the toggle, the price and the currency are gathered in one
			// PaidProductUI.
			Transform t = Go(window, name).transform;
			Label(t, "Title", "Extensions." + name + ".title");
			PaidProductUI ui = new PaidProductUI
			{
				buyButton = Btn(t, "BuyButton", "Extensions.buy"),
				showDescriptionButton = Btn(t, "InfoButton", "Extensions.info"),
				activeToggle = Go(t, "ActiveToggle", typeof(Toggle)).GetComponent<Toggle>(),
				priceValueText = Label(t, "Price"),
				currencyText = Label(t, "Currency"),
				descriptionPanel = Hide(Label(t, "Description", "Extensions." + name + ".description").gameObject)
			};
			// The product's toggle starts non-interactable, and its description is hidden.
			ui.activeToggle.interactable = false;
			return ui;
		}

		static OptionsWindow Options(Transform c, string path, GUIMenuManager gmm)
		{
			// Three difficulty buttons, Level1 to Level3, each call setDifficulty with their
			// number; Level2 passes 2. There is one scale button per SCALE value, each with a
			// SizeOptionButtonComponent for that value.
			GameObject w = Window(c, path);
			OptionsWindow options = w.AddComponent<OptionsWindow>();
			options.difficultyButtons = Enumerable.Range(1, 3).Select(level =>
			{
				Button b = Btn(w.transform, "Difficulty/Level" + level, "Options.difficulty." + level);
				On(b.onClick, new UnityAction<int>(gmm.setDifficulty), level);
				return b;
			}).ToArray();
			options.scaleButtons = ((ScaleHelper.SCALE[])Enum.GetValues(typeof(ScaleHelper.SCALE))).Select(scale =>
			{
				Button b = Btn(w.transform, "Scale/" + scale, "Options.scale." + scale);
				b.gameObject.AddComponent<SizeOptionButtonComponent>().scaleMode = scale;
				return new ScaleUserControl { button = b, scaleMode = scale };
			}).ToArray();
			return options;
		}

		/// <summary>A tip or loader panel (closed): its message Text, then its button (hidden).</summary>
		static GameObject Overlay(Transform c, string name, string buttonName, string key, out Button button)
		{
			// Both the panel and its button are hidden; the message Text is created as the panel's
			// first child.
			GameObject panel = Hide(Go(c, name, typeof(Image)));
			Label(panel.transform, "Text");
			button = Hide(Btn(panel.transform, buttonName, key));
			return panel;
		}

		// ---- prefabs ----
		static GameObject CityTag()
		{
			// The city tag template: a root button with an Animator, a text and a close button.
			GameObject tag = Root("CityTag", typeof(Image), typeof(Button), typeof(Animator), typeof(CityButton));
			Label(tag.transform, "Text");
			Btn(tag.transform, "CloseButton", "FreeGame.Button.Remove");
			return tag;
		}

		/// <summary>
		/// A plain button template with a text, used for both the language button and the
		/// detected-city tag.
		/// </summary>
		static GameObject Tag(string name)
		{
			GameObject tag = Root(name, typeof(Image), typeof(Button));
			Label(tag.transform, "Text");
			return tag;
		}

		static GameObject BadgePanel()
		{
			// The badge starts with its light effects hidden; the title and description get
			// LELocalize with an empty key.
			GameObject panel = Root("BadgePanel", typeof(Image), typeof(Badge));
			Badge badge = panel.GetComponent<Badge>();
			badge.imageBadge = Go(panel.transform, "Image", typeof(Image)).GetComponent<Image>();
			badge.lightEffects = Hide(Go(panel.transform, "LightEffects", typeof(Image)));
			badge.title = Label(panel.transform, "Title", "");
			badge.description = Label(panel.transform, "Description", "");
			return panel;
		}

		/// <summary>One campaign city page (City finds its parts by name).</summary>
		static GameObject CityPage()
		{
			// The root is named "City" to match the cityPrefabName the career windows use. Only
			// the description and the lock image are set on the script.
			GameObject page = Root("City", typeof(City));
			City city = page.GetComponent<City>();
			Go(page.transform, "Image", typeof(Image));
			Label(page.transform, "Title");
			city.description = Label(page.transform, "Description");
			city.lockedImage = Hide(Go(page.transform, "Locked", typeof(Image))).GetComponent<Image>();
			Btn(page.transform, "Start", "FreeGame.Button.Download");
			Btn(page.transform, "Back", "Menu.button.back");
			Btn(page.transform, "Unlock", "Career.Button.Unlock");
			Btn(page.transform, "Reset", "Career.Button.Reset");
			return page;
		}
	}
}
