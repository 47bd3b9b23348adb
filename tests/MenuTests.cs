/*
 * Drives the menu and intro scenes with Run command strings and checks the printed screen, the log
 * and what the engine recorded: opened URLs, loaded scene, quit request and native popups. The
 * showcase tests rely on a fetch that completes a frame after the send, and one routes HTTP
 * through a proxy that refuses it.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests : World
{
	/// <summary>
	/// Texture markers of the four main menu buttons, split on '|' by AssertMenu.
	/// </summary>
	const string Buttons = "tex=btn_arview|tex=btn_getmarker|tex=btn_learnmore|tex=btn_whatsgallarel";

	/// <summary>
	/// With shown true every menu button must be printed; with false all must be absent, so a page
	/// opened over the menu has to hide every one.
	/// </summary>
	void AssertMenu(string printed, bool shown)
	{
		foreach (string b in Buttons.Split('|')) Assert.Equal(shown, printed.Contains(b));
	}

	[Fact]
	public void MenuButtonsOpenTheirPagesAndBackReturns()
	{
		Start("Menu");
		AssertMenu(Run("frames 1", "screen"), true);
		Run("click btn_getmarker");
		Assert.Contains("http://www.armarker.example/appmarker", Engine.OpenedUrls);

		string page = Run("click btn_learnmore", "frames 1", "screen");
		AssertMenu(page, false);
		Assert.Contains("Label \"Overview:\" style=InfoSubtitleStyle", page);
		Assert.Contains("Made with Love in Hyderabad!", page);
		string back = Run("click btn_back", "frames 2", "screen");
		AssertMenu(back, true);
		Assert.DoesNotContain("Overview:", back);

		page = Run("click btn_whatsgallarel", "frames 1", "screen");
		AssertMenu(page, false);
		Assert.Contains("What is Gallarel?", page);
		Assert.Contains("For Schools:", page);
		Run("click Visit Gallarel.com to know more.");
		Assert.Contains("http://www.gallarel.com", Engine.OpenedUrls);
		back = Run("click btn_back", "frames 2", "screen");
		AssertMenu(back, true);
		Assert.DoesNotContain("What is Gallarel?", back);

		// Escape on the menu itself, with no page left open, asks the engine to quit.
		Run("key Escape");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void ARViewLoadsTheARLevelShowingProgress()
	{
		Start("Menu");
		Assert.Contains("Label \"Loading ... 30%\"", Run("frames 1", "click btn_arview", "frames 1", "screen"));
		Run("frames 5");
		Assert.Equal("AR_Animals", Engine.LoadedScene);
		Assert.NotNull(Find("/GUIController"));
		Assert.Null(Find("/Menu"));
	}

	[Fact]
	public void RateUsAsksFromTheSecondLaunchUntilRateIsTapped()
	{
		Start("Menu");
		Run("frames 2");
		Assert.Null(NativePopups.Open);
		// The first launch asks nothing; launches 2 and 3 show the rate popup, where answer 1
		// opens no link and answer 2 opens the store link, and once that is chosen launch 4 no
		// longer asks.
		for (int launch = 2; launch <= 4; launch++)
		{
			Relaunch();
			Start("Menu");
			Run("frames 2");
			Assert.Equal(launch < 4, Log.Contains("POPUP: Like this app? | Please rate to support future updates!"));
			if (launch < 4) Run(launch == 2 ? "answer 1" : "answer 2");
			Assert.Equal(launch == 3, Engine.OpenedUrls.Contains(Constants.PLAYSTORE_APPLINK));
		}
	}

	[Fact]
	public void ShowcaseShowsPlaceholdersThenTheImages()
	{
		Start("Menu");
		Run("frames 1", "send /Menu onClick_Showcase");
		string printed = Run("screen");
		Assert.DoesNotContain("Window id=2001", printed);
		printed = Run("frames 1", "screen");
		Assert.Contains("Window id=2001", printed);
		// Pieces after the split minus one gives the number of placeholder textures, here exactly
		// two.
		Assert.Equal(2, printed.Split("tex=showcase_placeholder").Length - 1);
		printed = Run("frames 1", "screen");
		Assert.Contains("Label tex=anna", printed);
		Assert.Contains("Label tex=ben", printed);
		Assert.DoesNotContain("showcase_placeholder", printed);
	}

	[Fact]
	public void ShowcaseWithTheServerOffSaysSoAndTriesAgain()
	{
		string proxy = Environment.GetEnvironmentVariable("http_proxy");
		try
		{
			// Routes HTTP through a local proxy that the test expects to refuse, as the logged
			// Connection refused confirms; the finally block restores the previous value, even
			// when it was unset.
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
			Start("Menu");
			string printed = Run("frames 1", "send /Menu onClick_Showcase", "frames 3", "screen");
			Assert.DoesNotContain("Window id=2001", printed);
			Assert.Contains("ERROR: Connection refused", Log);
			// More than two pieces means the loading message was logged at least twice, so the
			// failed fetch was tried again.
			Assert.True(Log.Split("loading showcase data").Length > 2);
		}
		finally { Environment.SetEnvironmentVariable("http_proxy", proxy); }
	}

	[Fact]
	public void IntroShowsTheSchoolLicenceThenActivatesTheApp()
	{
		Start("Intro");
		// Right after start only the school licence object is active; ten frames later the app
		// scene is loaded and the intro is gone.
		Assert.True(Find("/Intro/LicSchoolEdition").activeSelf);
		Assert.False(Find("/Intro/MovieScreen").activeSelf || Find("/Intro/LicHomeEdition").activeSelf);
		Run("frames 10");
		Assert.Contains("CanStreamedLevelBeLoaded: TRUE", Log);
		Assert.Equal("AppScene", Engine.LoadedScene);
		Assert.Null(Find("/Intro"));
		Assert.True(Find("/GUIController").activeSelf);
	}
}
