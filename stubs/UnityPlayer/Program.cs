// Stand-in for Unity's player: the program Unity's build would be. It loads the first scene (the main menu, or the
// scene named on the command line, e.g. SplashScreen), then reads one typed command a line from stdin and prints
// the screen after each. The client's log (Unity's player log) goes to stderr.
using System;
using UnityEngine;

namespace UnityPlayer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Player player = new Player();
			UnityRuntime.LogMessageReceived += (text, stack, type) =>
			{
				if (type == LogType.Exception)
				{
					Console.Error.WriteLine(stack);
				}
			};
			Console.Write(player.Start(args.Length > 0 ? args[0] : "MainMenu"));
			string line;
			while (!player.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit")
				{
					break;
				}
				Console.Write(player.Run(line));
			}
			UnityRuntime.RunOnMainThread(UnityRuntime.Shutdown);
			return 0;
		}
	}
}
