/*
 * Starts each listed scene, runs 100 frames, prints the screen and expects the given text in the
 * print or the log, with no logged exception.
 */
using Xunit;

public class AppStartTests : World
{
	[Theory]
	[InlineData("AppScene", "canvas TrialInfoCanvas")]
	[InlineData("Intro", "SCENE: AppScene")]
	[InlineData("Menu", "Button \"\" style=MainButton tex=btn_arview")]
	[InlineData("Tools", "Button \"Load\"")]
	public void EachSceneRuns100FramesAndPrintsItsScreen(string scene, string expected)
	{
		Start(scene);
		string printed = Run("frames 100", "screen", "quit");
		Assert.Contains(expected, printed + Log);
		Assert.DoesNotContain("EXCEPTION", Log);
	}
}
