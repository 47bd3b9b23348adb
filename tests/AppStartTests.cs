using Xunit;

public class AppStartTests : World
{
	[Fact]
	public void AppSceneRunsAndPrintsItsScreen()
	{
		Start("AppScene");
		string printed = Run("frames 10", "screen", "quit");
		Assert.Contains("canvas TrialInfoCanvas", printed);
		Assert.DoesNotContain("EXCEPTION", Log);
	}
}
