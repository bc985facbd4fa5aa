using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Call911.Example;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Police;
using UnityEngine;
using Xunit;

namespace Call911.Tests
{
	/// <summary>A test on the Game scene of the downloaded city 150921582: a temp data folder with the
	/// city's map in Maps/, the engine reset and the folder deleted at the end.</summary>
	public abstract class GameTest : IDisposable
	{
		protected const string Duty = "UIRoot (Duty)/";
		protected readonly string dir = Path.Combine(Path.GetTempPath(), "call911-game-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("CALL911_DATA", dir);
			UnityEngine.Random.InitState(911);
			Directory.CreateDirectory(Path.Combine(dir, "Maps"));
			foreach (string f in Directory.GetFiles(Path.Combine(MapServer.Server.DefaultDataDir, "911maps/3.4/150921582")))
				File.Copy(f, Path.Combine(dir, "Maps", Path.GetFileName(f)));
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
			LevelData.careerMode = false;
			Directory.Delete(dir, true);
		}

		/// <summary>The Game scene loaded afresh on the city (a free game unless career), run that long.</summary>
		protected static GameManager StartGame(float seconds = 0.2f, bool career = false)
		{
			EngineHost.Reset();
			Preferences.cityID = "150921582";
			LevelData.careerMode = career;
			EngineHost.RegisterScene("Game", GameScene.Build);
			EngineHost.LoadScene("Game");
			EngineHost.RunFor(seconds);
			return GameManager.instance;
		}

		/// <summary>The game started and its shift begun, that long.</summary>
		protected static GameManager StartDuty(float seconds = 1000f)
		{
			GameManager game = StartGame();
			PreferencesEdit.instance.dutyTimeDef = seconds;
			Click(Duty + "TopPanel/StartDutyButton");
			return game;
		}

		/// <summary>The first city's career level (its base save) on that duty (from 1) with the event, its shift begun.</summary>
		protected static GameManager StartDuty(string eventId, int duty)
		{
			LevelData.careerShort = false;
			GameManager game = StartGame(1f, true);
			game.levelData.scenarioEventid = eventId;
			game.levelData.globalStatistics.dutiesDone = duty - 1;
			PreferencesEdit.instance.dutyTimeDef = 1000f;
			Click(Duty + "TopPanel/StartDutyButton");
			game.setGameSpeed(10f);
			return game;
		}

		protected static GameObject Find(string path) => GameObject.Find(path) ?? throw new Exception("missing " + path);
		protected static void Click(string path) { EngineHost.Click(Find(path)); EngineHost.Frame(); }
		protected static void Click(Component c) { EngineHost.Click(c.gameObject); EngineHost.Frame(); }
		protected static PoliceBase Unit(GameManager game, string service) => game.policeList.First(p => p.squad.vehicles[0].ofType.type == service);

		/// <summary>Frames until done (at most that long), recording the unit's positions.</summary>
		protected static List<Vector3> RunUntil(Func<bool> done, PoliceBase unit = null, float seconds = 200f)
		{
			List<Vector3> track = new List<Vector3>();
			for (int i = 0; i < seconds / Time.FrameStep && !done(); i++)
			{
				EngineHost.Frame();
				if (unit != null) track.Add(unit.transform.position);
			}
			Assert.True(done());
			return track;
		}
	}

	/// <summary>The developer console as a player works it.</summary>
	public static class ConsoleInput
	{
		public static void Key(KeyCode key) { EngineHost.PressKey(key); EngineHost.Frame(); EngineHost.Frame(); }

		/// <summary>Types the line into the console (opened when closed), presses Return; gives the
		/// reply's last line.</summary>
		public static string Run(string line)
		{
			ConsoleManager console = ConsoleManager.instance;
			if (!console.consolePanel.gameObject.activeSelf)
				Key(KeyCode.BackQuote);
			EngineHost.Type(console.inputField, line);
			Key(KeyCode.Return);
			EngineHost.RunFor(0.1f);
			return console.message.text.Split('\n').Last();
		}
	}
}
