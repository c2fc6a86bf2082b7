// The host: starts the game as the engine would and reads the player's commands from standard
// input, one a line: wait S, tap, back, click Type.Method [N], show, pause, resume, quit.
// Options: --prefs FILE (the PlayerPrefs file), --seed N, --dev (developer build).
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "game.prefs";
		int seed = Environment.TickCount;
		bool developerBuild = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs")
				prefs = args[++i];
			else if (args[i] == "--seed")
				seed = int.Parse(args[++i]);
			else if (args[i] == "--dev")
				developerBuild = true;
		}
		var session = new Session(prefs, seed, developerBuild);
		string line;
		while (session.Running && (line = Console.ReadLine()) != null)
			session.Execute(line);
		session.Quit();
		return 0;
	}
}
