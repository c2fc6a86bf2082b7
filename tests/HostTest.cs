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

	protected static GameManager GameManager { get { return Singleton<GameManager>.Instance; } }

	/// <summary>Taps every 0.6 s until the condition holds; fails after a minute of game time.</summary>
	protected void TapUntil(Func<bool> condition)
	{
		for (int i = 0; i < 100 && !condition(); i++)
			Run("tap", "wait 0.6");
		Xunit.Assert.True(condition());
	}

	/// <summary>
	/// Waits until the player is over an open hole of its ring, then jumps through it: inward from
	/// the external side, or outward from the internal side, which a tap away from the inner holes
	/// takes it to.
	/// </summary>
	protected void JumpThroughHole(bool outward = false)
	{
		var player = GameManager.Player;
		var ring = player.ParentRing;
		for (int i = 0; i < 3000 && player.ParentRing == ring && GameManager.GameState == GameState.Playing; i++)
		{
			bool over = outward ? player.RingRadiusType == RingRadiusType.Internal && Near(ring.GetExternalHoles(), 4f)
				: player.RingRadiusType == RingRadiusType.External && Near(ring.GetInternalHoles(), 4f);
			bool turn = outward && player.RingRadiusType == RingRadiusType.External && !Near(ring.GetInternalHoles(), 1f);
			Run(over || turn ? "tap" : "wait 0.016");
		}
		Run("wait 0.2");
	}

	/// <summary>Whether the player's next step is within the given part of an open hole's size from its centre.</summary>
	private static bool Near(System.Collections.Generic.IEnumerable<Hole> holes, float part)
	{
		var player = GameManager.Player;
		return System.Linq.Enumerable.Any(holes, h => h.OpenPercent == 1f
			&& RingObjectUtils.AngleDistance(h, player.AnglePosition + (int)player.RingMovingDirection) < h.ActualAngleSize / part);
	}

	public void Dispose()
	{
		Game?.Quit();
		Engine.Out = Console.Out;
		File.Delete(PrefsPath);
	}
}
