using System;
using UnityEngine;

namespace Call911.Example
{
	/// <summary>
	/// The start: does the engine's part. Builds the scenes, loads "Menu", lets it settle, then runs
	/// the input commands read from standard input (one a line) until quit or the end of input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Scenes.Register();
			EngineHost.LoadScene("Menu");
			Play.Settle();
			string line;
			while (!EngineHost.QuitRequested && (line = Console.In.ReadLine()) != null)
			{
				if (!Play.Execute(line))
					break;
			}
			return 0;
		}
	}
}
