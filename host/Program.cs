// The start: does the engine player's part. It builds the scenes, loads StartScreen (or the scene
// named as the argument), runs 60 frames a second and reads input commands from stdin.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Player player = new Player(Console.Out);
			player.Start(args.Length > 0 ? args[0] : "StartScreen");
			string line;
			while (!player.Quit && (line = Console.ReadLine()) != null)
			{
				try { player.Execute(line); }
				catch (ArgumentException e) { Console.Error.WriteLine(e.Message); }
			}
			return 0;
		}
	}
}
