/*
 * Runs the quiz on the teeth model and its failure paths. Options reads the four answer labels,
 * Answer clicks the option holding a given text and prints the quiz canvas, and Materials and
 * Faded turn part materials into strings to compare: during a question the asked part keeps its
 * grey material and the rest turn transparent. CachedPackage fakes a cached package on Android so
 * a test can drop or break files before opening.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuizTests : World
{
	const string Teeth = "/HOLDER/Arrangement_and_Types_of_Teeth";
	static readonly string[] Parts = { "incisor", "canine", "premolar", "molar" };

	void Open()
	{
		Start("AppScene");
		Run("frames 10", "send /GUIController StartUI", "wait 12", "send /GUIController OnModelClick", "wait 8");
	}

	static string[] Options()
	{
		return Enumerable.Range(1, 4).Select(i => Find("/QuizCanvas/Option" + i).GetComponent<Text>().text).ToArray();
	}

	string Answer(string text)
	{
		// Adds one because the option handlers are numbered from 1 while IndexOf counts from 0.
		return Run("send /GUIController OnClick_Option" + (System.Array.IndexOf(Options(), text) + 1), "show /QuizCanvas");
	}

	// The parts as show prints them: each part's name and its material.
	string Materials()
	{
		// Keeps part lines, skipping the root line marked Teeth(, and takes the text after the
		// last '=', e.g. incisor(0.5,0.5,0.5,1) or Transparent(1,1,1,0.3).
		return string.Join(" ", Run("show " + Teeth).Split('\n').Where(l => l.Contains("materials=") && !l.Contains("Teeth(")).Select(l => l.Substring(l.LastIndexOf('=') + 1)));
	}

	static string Faded(string shown)
	{
		// For canine this gives Transparent(1,1,1,0.3) canine(0.5,0.5,0.5,1)
		// Transparent(1,1,1,0.3) Transparent(1,1,1,0.3).
		return string.Join(" ", Parts.Select(p => p == shown ? p + "(0.5,0.5,0.5,1)" : "Transparent(1,1,1,0.3)"));
	}

	[Fact]
	public void QuizFadesThePartsAsksInTurnAndRestoresOnClose()
	{
		Open();
		Assert.True(Find("/PanelsCanvas/Quiz").activeSelf);
		Run("send /GUIController OnClick_StartQuiz");
		Assert.True(Find("/QuizCanvas").activeSelf);
		Assert.False(Find("/PanelsCanvas").activeSelf);
		Assert.Equal(Faded("incisor"), Materials());
		string[] first = Options();
		// Options are compared sorted, since this test does not fix their order on screen.
		Assert.Equal(new[] { "Canine", "Incisor", "Molar", "Premolar" }, first.OrderBy(o => o));

		string shown = Answer("Molar");
		Assert.Contains("Correct [inactive]", shown);
		Assert.Contains("Wrong [active]", shown);
		Run("wait 1.1");
		Assert.False(Find("/QuizCanvas/Wrong").activeSelf);
		// A wrong answer keeps the same options and the same part; only a right one moves on.
		Assert.Equal(first, Options());
		Assert.Equal(Faded("incisor"), Materials());

		shown = Answer("Incisor");
		Assert.Contains("Correct [active]", shown);
		Assert.Contains("Wrong [inactive]", shown);
		Run("wait 0.5");
		Answer("Incisor");	// a second right click advances only once
		Run("wait 1.1");
		Assert.False(Find("/QuizCanvas/Correct").activeSelf);
		Assert.Equal(Faded("incisor"), Materials());
		Run("wait 0.5");
		// The part changes only after the Correct mark has gone: still incisor when it hides,
		// canine half a second later.
		Assert.Equal(Faded("canine"), Materials());

		Answer("Canine");
		Run("wait 1.6");
		Assert.Equal(Faded("molar"), Materials());
		Answer("Molar");
		Run("wait 1.1");
		Assert.Contains("Finished [active]", Run("show /QuizCanvas"));

		Run("send /GUIController OnClick_Close");
		// Closing gives every part its grey material back and removes the Transparenter
		// components.
		Assert.Equal(string.Join(" ", Parts.Select(p => p + "(0.5,0.5,0.5,1)")), Materials());
		Assert.False(Find("/QuizCanvas").activeSelf);
		Assert.True(Find("/PanelsCanvas").activeSelf);
		Assert.Null(Find(Teeth + "/incisor").GetComponent<Transparenter>());
	}

	// On Android a complete cached package is opened as it is: this one has the files with these extensions.
	string CachedPackage(params string[] extensions)
	{
		Setting("ELAB_PLATFORM", "Android");
		// Copies the chosen files from the bundled StreamingAssets package into a fixed folder
		// under ELAB.
		string dir = Path.Combine(DataDir, "ELAB", "6ec0143998617671e873a283d92a1cea");
		Directory.CreateDirectory(dir);
		string src = Path.Combine(System.AppContext.BaseDirectory, "Assets", "StreamingAssets", "Arrangement_and_Types_of_Teeth");
		foreach (string ext in extensions)
			File.Copy(Path.Combine(src, "Arrangement_and_Types_of_Teeth" + ext), Path.Combine(dir, "Arrangement_and_Types_of_Teeth" + ext));
		return dir;
	}

	[Fact]
	public void AQuizWithoutItsModelSaysSoAndCloses()
	{
		string dir = CachedPackage(".tub", ".unity3d", ".json", "-test.dat");
		string tub = Path.Combine(dir, "Arrangement_and_Types_of_Teeth.tub");
		// Renames the asset id in the .tub so it no longer matches the model's object name.
		File.WriteAllText(tub, File.ReadAllText(tub).Replace("\"AssetId\": \"Arrangement_and_Types_of_Teeth\"", "\"AssetId\": \"Missing\""));
		Open();
		string box = Run("send /GUIController OnClick_StartQuiz", "frames 2", "show /MsgBoxCanvas");
		Assert.Contains("MsgBoxCanvas [active]", box);
		Assert.Contains("text=\"Object reference error!\"", box);
		Run("send /Managers OnClick_OK", "send /GUIController OnClick_Close");
		Assert.False(Find("/QuizCanvas").activeSelf);
		Assert.True(Find("/PanelsCanvas").activeSelf);
		Assert.DoesNotContain("EXCEPTION", Log);
	}

	[Fact]
	public void APackageWithoutItsQuizFileSaysSoAndLeavesThePanels()
	{
		string dir = CachedPackage(".tub", ".unity3d", ".json");
		Open();
		// Without the quiz file the Quiz button is hidden, yet StartQuiz is still sent directly.
		Assert.False(Find("/PanelsCanvas/Quiz").activeSelf);
		// First with the quiz file absent, then with a truncated JSON in its place; both must give
		// the same message and leave the parts untouched.
		foreach (string broken in new[] { null, "{\"questions\": [" })
		{
			if (broken != null) File.WriteAllText(Path.Combine(dir, "Arrangement_and_Types_of_Teeth-test.dat"), broken);
			string box = Run("send /GUIController OnClick_StartQuiz", "show /MsgBoxCanvas");
			Assert.Contains("MsgBoxCanvas [active]", box);
			Assert.Contains("text=\"Failed to load data!\n", box);
			Assert.True(Find("/PanelsCanvas").activeSelf);
			Assert.False(Find("/QuizCanvas").activeSelf);
			Assert.Equal(string.Join(" ", Parts.Select(p => p + "(0.5,0.5,0.5,1)")), Materials());
			Run("send /Managers OnClick_OK");
		}
	}
}
