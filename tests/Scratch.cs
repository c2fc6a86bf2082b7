using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch : HostTest
{
	private readonly ITestOutputHelper o;
	public Scratch(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Tasks()
	{
		Start(true);
		o.WriteLine(Run("show", "click MainScreen.OnMainArcadeClicked", "wait 4.5", "click StaticTutorialPopup.OnCloseClicked", "wait 2", "click GameScreen.GodModeClicked", "show"));
		for (int i = 0; i < 5; i++) JumpThroughHole();
		o.WriteLine(Run("show", "click GameScreen.GodModeClicked", "wait 0.5"));
		TapUntil(() => GameManager.GameState == GameState.Finished || Run("show").Contains("popups: ContinueGamePopup"));
		o.WriteLine(Run("wait 6", "show", "wait 1", "click TaskCompletedPopup.OnCloseClicked", "wait 1", "show"));
	}
}
