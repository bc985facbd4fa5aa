using System;

namespace Call911.Example
{
	// The start: does the engine's part (builds the scenes, runs frames, reads input commands).
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.Error.WriteLine("Call911: the scenes are not built yet.");
			return 0;
		}
	}
}
