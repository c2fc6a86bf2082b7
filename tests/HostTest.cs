using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game from the host's own scene on a fresh prefs file, with the engine's prints
/// captured; each test class instance gets its own.
/// </summary>
public abstract class HostTest : IDisposable
{
	protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
	protected readonly StringWriter Output = new StringWriter();
	protected Session Game;

	protected Session Start(bool developerBuild = false, int seed = 1)
	{
		Engine.Out = Output;
		Game = new Session(PrefsPath, seed, developerBuild);
		return Game;
	}

	/// <summary>Runs the commands and returns what the engine printed meanwhile.</summary>
	protected string Run(params string[] commands)
	{
		int from = Output.GetStringBuilder().Length;
		foreach (var command in commands)
			Game.Execute(command);
		return Output.ToString().Substring(from);
	}

	public void Dispose()
	{
		Game?.Quit();
		Engine.Out = Console.Out;
		File.Delete(PrefsPath);
	}
}
