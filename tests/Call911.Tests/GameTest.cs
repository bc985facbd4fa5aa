using System;
using System.IO;
using Call911.Example;
using Call911.GameLogic;
using Call911.Managers;
using UnityEngine;

namespace Call911.Tests
{
	/// <summary>A test on the Game scene of the downloaded city 150921582: a temp data folder with the
	/// city's map in Maps/, the engine reset and the folder deleted at the end.</summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string dir = Path.Combine(Path.GetTempPath(), "call911-game-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("CALL911_DATA", dir);
			Directory.CreateDirectory(Path.Combine(dir, "Maps"));
			foreach (string f in Directory.GetFiles(Path.Combine(MapServer.Server.DefaultDataDir, "911maps/3.4/150921582")))
				File.Copy(f, Path.Combine(dir, "Maps", Path.GetFileName(f)));
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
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

		protected static GameObject Find(string path) => GameObject.Find(path) ?? throw new Exception("missing " + path);
	}
}
