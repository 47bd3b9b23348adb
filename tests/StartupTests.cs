/*
 * Tests how the app starts: the first launch shows the trial screen and registers the device,
 * later launches go straight to the home screen, and a missing connection ends in a quit prompt.
 * They also check the trial record on disk. WriteRecord and ReadRecord let a test plant a record
 * before launch and inspect it afterwards, and Relaunch between Start calls keeps the same data
 * folder.
 */
using System;
using System.Collections;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

public class StartupTests : World
{
	/// <summary>
	/// Path of the trial record in the test data folder; the app reads and rewrites this same file
	/// on launch.
	/// </summary>
	string Record { get { return Path.Combine(DataDir, "trial", "tdata.bin"); } }

	/// <summary>
	/// Long date text for today shifted by offset days, so Day(-3) is three days ago; the tests
	/// compare it with the dates the app stores, so both must use this format.
	/// </summary>
	static string Day(int offset) { return DateTime.Today.AddDays(offset).ToLongDateString(); }

	/// <summary>
	/// Drives a coroutine to its end on the calling thread by calling MoveNext until it returns
	/// false, so its callbacks have run by the time this returns.
	/// </summary>
	static void Done(IEnumerator e) { while (e.MoveNext()) { } }

	internal static void WriteRecord(string path, int installed, int lastRun, int days)
	{
		LicData d = new LicData { instdate = Day(installed), lrdate = Day(lastRun), ldays = days };
		byte[] enc = null;
		// Creates the trial folder first, since a fresh data folder may not have it yet and
		// WriteAllBytes would throw.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		// The JSON text becomes bytes, Gaffal hands back the stored form through the callback, and
		// Done makes sure enc is set before it is written.
		Done(Kootneethi.Gaffal(CTools.StringToByteArray(JsonMapper.ToJson(d)), v => enc = v));
		File.WriteAllBytes(path, enc);
	}

	LicData ReadRecord()
	{
		byte[] dec = null;
		// Reverses WriteRecord: Iftah hands back the JSON bytes, which are turned into text and
		// parsed into LicData.
		Done(Kootneethi.Iftah(File.ReadAllBytes(Record), v => dec = v));
		return JsonMapper.ToObject<LicData>(CTools.ByteArrayToString(dec));
	}

	// The id the back end answers for this device, asked as the app asks it.
	static int ServerId()
	{
		WWWForm f = new WWWForm();
		f.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
		f.AddField("app_name", "Heart");
		f.AddField("getcreden", "yes");
		WWW www = new WWW("http://api.elab.example/digi/get_credentials.php", f);
		// Two engine frames let the request finish before its text is read; int.Parse throws if
		// the answer is not a number.
		Engine.Frames(2);
		return int.Parse(www.text);
	}

	[Fact]
	public void FirstRunShowsTrialThenStartUIRegistersDeviceAndShowsHome()
	{
		Start("AppScene");
		Run("frames 10");
		Assert.True(Find("/TrialInfoCanvas").activeSelf);
		Assert.False(Find("/HomeCanvas").activeSelf);
		// The preloader is shown with empty text and then hidden before the player does anything.
		Assert.Contains("PRELOADER:  | \nLOG: PRELOADER: hidden", Log);
		// Home stays hidden for the first 10 seconds after StartUI and is shown by 12.
		Run("send /GUIController StartUI", "wait 10");
		Assert.False(Find("/HomeCanvas").activeSelf);
		Run("wait 2");
		Assert.True(Find("/HomeCanvas").activeSelf);
		Assert.Equal(ServerId(), CElabController.Instance.mDigiId);
	}

	[Fact]
	public void SecondLaunchGoesStraightToStartUIWithTheSameDigiId()
	{
		Start("AppScene");
		Run("frames 10", "send /GUIController StartUI", "wait 12");
		int first = CElabController.Instance.mDigiId;
		Relaunch();
		Start("AppScene");
		Run("frames 10");
		Assert.False(Find("/TrialInfoCanvas").activeSelf);
		Run("wait 12");
		Assert.True(Find("/HomeCanvas").activeSelf);
		Assert.True(first > 0);
		Assert.Equal(first, CElabController.Instance.mDigiId);
		// Another data folder is another device.
		System.Environment.SetEnvironmentVariable("ELAB_DATA_DIR", Path.Combine(DataDir, "other"));
		Relaunch();
		Start("AppScene");
		Run("frames 10", "send /GUIController StartUI", "wait 12");
		Assert.NotEqual(first, CElabController.Instance.mDigiId);
	}

	[Fact]
	public void OnAndroidTheDeviceAccountEndsTheWait()
	{
		Setting("ELAB_PLATFORM", "Android");
		Setting("ELAB_ACCOUNTS", "pupil@school.example");
		Start("AppScene");
		// With a device account present, home is shown after one second instead of the twelve the
		// other tests wait.
		Run("frames 10", "send /GUIController StartUI", "wait 1");
		Assert.True(Find("/HomeCanvas").activeSelf);
		Assert.Equal("pupil@school.example", CElabController.Instance.mAccountName);
		Assert.Equal(ServerId(), CElabController.Instance.mDigiId);
	}

	[Fact]
	public void OfflineStartUISaysNoInternetAndOkQuits()
	{
		Setting("ELAB_ONLINE", "0");
		Start("AppScene");
		Run("frames 10", "send /GUIController StartUI", "wait 12");
		Assert.StartsWith("No internet connection found!", MsgBoxController.Instance.MessageText.text);
		Assert.False(Find("/HomeCanvas").activeSelf);
		Assert.False(Engine.QuitRequested);
		Run("send /Managers OnClick_OK");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void RecordIsEncryptedAndCountsWholeDaysSinceInstall()
	{
		Start("AppScene");
		Run("frames 5");
		// The stored record must not be plain JSON: it does not open with a brace, and the field
		// name does not appear in it.
		Assert.NotEqual((byte)'{', File.ReadAllBytes(Record)[0]);
		Assert.DoesNotContain("ldays", File.ReadAllText(Record));
		LicData d = ReadRecord();
		Assert.Equal(0, d.ldays);
		Assert.Equal(Day(0), d.instdate);
		// Install three days ago, last run yesterday, two days counted; after relaunch ldays is 3,
		// the whole days since install rather than 2 plus one, and the last run date becomes
		// today.
		WriteRecord(Record, -3, -1, 2);
		Relaunch();
		Start("AppScene");
		Run("frames 5");
		d = ReadRecord();
		Assert.Equal(3, d.ldays);
		Assert.Equal(Day(0), d.lrdate);
	}

	// Future last run, fewer days since install than counted: expired and saved; expired: left as it is.
	[Theory]
	[InlineData(0, 1, 0, 17)]
	[InlineData(-2, 0, 5, 17)]
	[InlineData(-30, -1, 20, 20)]
	public void TamperedOrExpiredRecordStaysExpired(int installed, int lastRun, int days, int expected)
	{
		// First case: the last run is tomorrow, so ldays becomes 17. Second case: 5 days are
		// counted but only 2 have passed since install, so ldays becomes 17. Third case: the
		// record already holds 20, which is kept.
		WriteRecord(Record, installed, lastRun, days);
		Start("AppScene");
		Run("frames 5");
		LicData d = ReadRecord();
		Assert.Equal(expected, d.ldays);
		// The last run date stays as written in every case, so these records are not stamped with
		// today.
		Assert.Equal(Day(lastRun), d.lrdate);
	}
}
