/*
 * Checks the game's save paths through the Play and Engine test harness: the stored-data snapshot,
 * the Parse backup looked up by device id, the movie reward counters and the Tapjoy wrapper. Tests
 * set up a save with Play.LaunchAtStage or Play.NewInstall, act, and then either read
 * UserData.instance.data directly or call Relaunch. Relaunch rebuilds the app from the Splash
 * scene over the same folders so the Main scene can be checked. A save has to be written before
 * Relaunch for its values to be seen, and a restoring relaunch waits in real time for the backup
 * answer before any scene checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>The save (Easy Save + MessagePack), the Parse backup, the movie reward counters and the Tapjoy wrapper.</summary>
public class SaveTests
{
	/// <summary>
	/// Expression-bodied, so every read goes through the current UserData.instance; after a
	/// Relaunch it sees the new instance's data, not a reference held from before.
	/// </summary>
	static UserData.StoredData Data => UserData.instance.data;

	/// <summary>
	/// Finds the UserData row whose UniqueKey is this device's id and blocks on the task; null
	/// means no backup exists for the device.
	/// </summary>
	static ParseObject Backup() => ParseObject.GetQuery("UserData").WhereEqualTo("UniqueKey", SystemInfo.deviceUniqueIdentifier).FirstOrDefaultAsync().Result;

	/// <summary>The app starting again in a new process over the same folders (restoring: its backup's answer awaited in real time).</summary>
	static void Relaunch(bool restoring = false)
	{
		Play.Restart();
		Engine.LoadScene("Splash");
		Engine.Step(Play.Frame);
		// SpinUntil polls in wall-clock milliseconds rather than game time because the backup
		// answer comes from outside the frame loop; the assert fails if restoreMode is still set
		// after 2000 ms.
		if (restoring) Assert.True(SpinWait.SpinUntil(() => !ParseController.instance.restoreMode, 2000));
		// Main counts as ready only once the stage title is filled in, so the checks that follow
		// read loaded values; Play.Until gives up after 20 s.
		Assert.True(Play.Until(() => Engine.CurrentScene == "Main" && Main.instance != null && Main.instance.StageTitle.text != "", 20f));
	}

	[Fact]
	public void BackupIsUploadedAfterAFailedLookupRestoredOnANewInstallAndDeletedOnReset()
	{
		Play.LaunchAtStage(3, d => d.itemNum = 4);
		// Read before the new install so the same store folder can be set again afterwards and the
		// restore reads from it.
		string store = Environment.GetEnvironmentVariable("PARSE_STORE");
		Assert.Null(Backup());
		string file = Path.Combine(store, "UserData.json");
		Directory.CreateDirectory(store);
		// The file is present for the first 66 s of play and deleted before another 61 s; only
		// after both runs must a backup exist.
		File.WriteAllText(file, "offline");
		Play.Run(66f);
		File.Delete(file);
		Play.Run(61f);
		Assert.True(SpinWait.SpinUntil(() => Backup() != null, 2000));
		// Clears the local save, so stage 3 and the 4 items can only come back from the backup.
		Play.NewInstall();
		Environment.SetEnvironmentVariable("PARSE_STORE", store);
		Relaunch(true);
		Assert.Equal(3, Data.stage);
		Assert.Equal(StageData.MasterByID(3).name, Main.instance.StageTitle.text);
		Assert.Equal("4", Main.instance.ItemNumText.text);
		// Reset quits the app, so frames are stepped inside the real-time spin until
		// Engine.HasQuit; after that the backup must be gone and the stage back at 1.
		Play.Click("DebugWindow", "ResetButtonOnClick");
		Assert.True(SpinWait.SpinUntil(() => { Engine.Step(Play.Frame); return Engine.HasQuit; }, 2000));
		Assert.Null(Backup());
		Assert.Equal(1, Data.stage);
	}

	[Fact]
	public void ProgressAndSwitchesSurviveARelaunch()
	{
		// nextMovieCountDate is today, so the launch keeps the movie counts: as the reward test
		// below shows, a same-day reset leaves the count and cap alone.
		Play.LaunchAtStage(4, d => { d.itemNum = 7; d.currentExp = 3; d.movieRewardCount = 2; d.nextMaxMovieRewardCount = 20; d.nextMovieCountDate = DateTime.Today.ToString("yyyyMMdd"); });
		// One toggle each: the expected result is BGM off, SE untouched and on, VIBE on.
		UserData.SwitchBGMOnOff();
		UserData.SwitchVIBEOnOff();
		// Saved explicitly before the relaunch so the new process reads these values.
		UserData.Save();
		Relaunch();
		Assert.Equal(StageData.MasterByID(4).name, Main.instance.StageTitle.text);
		Assert.Equal("7", Main.instance.ItemNumText.text);
		Assert.Equal("3", Main.instance.currentExpObj.GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal((2, 20), (Data.movieRewardCount, Data.nextMaxMovieRewardCount));
		Assert.Equal((false, true, true), (Data.BGMOn, Data.SEOn, Data.VIBEOn));
	}

	[Fact]
	public void MovieRewardCapRerollsOnANewDayAndGrowsAfterEachOffer()
	{
		Play.NewInstall();
		// A fresh reset starts the count at 0 with a cap drawn from 14 to 17.
		UserData.ResetData();
		Assert.Equal(0, Data.movieRewardCount);
		Assert.InRange(Data.nextMaxMovieRewardCount, 14, 17);
		Data.nextMaxMovieRewardCount = 30;
		Data.movieRewardCount = 12;
		// Count 12 and a cap of 30, outside the fresh range, are both reset: count 0, cap rerolled
		// into 14 to 17, date stamped as today in yyyyMMdd, which makes the next call a same-day
		// call.
		UserData.ResetMovieRewardCount();
		Assert.InRange(Data.nextMaxMovieRewardCount, 14, 17);
		Assert.Equal(0, Data.movieRewardCount);
		Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), Data.nextMovieCountDate);
		Data.movieRewardCount = 9;
		Data.movieRewardChar = 2;
		int max = Data.nextMaxMovieRewardCount;
		// Same day: count 9 and the cap stay as they were.
		UserData.ResetMovieRewardCount();
		Assert.Equal((9, max), (Data.movieRewardCount, Data.nextMaxMovieRewardCount));
		// Count and movieRewardChar go to 0 and the cap grows by another 14 to 17, e.g. 15 becomes
		// 29 to 32.
		UserData.SetNextMaxMovieRewardCount();
		Assert.Equal((0, 0L), (Data.movieRewardCount, Data.movieRewardChar));
		Assert.InRange(Data.nextMaxMovieRewardCount, max + 14, max + 17);
	}

	[Fact]
	public void MsgPackFilesRoundTripAndAMissingFileLoadsNull()
	{
		Play.NewInstall();
		Directory.CreateDirectory(Application.persistentDataPath);
		// A list and an array are included so collection fields are compared element by element
		// after the round trip.
		var saved = new UserData.StoredData { stage = 9, enemyNextTime = new List<long> { 5, 6 }, gotRareChar = new[] { 1, 2 }, Name = "x" };
		MsgPackHelper.Save("table.dat", saved);
		// Load takes the target type and returns object, hence the cast.
		var loaded = (UserData.StoredData)MsgPackHelper.Load("table.dat", typeof(UserData.StoredData));
		Assert.Equal((9, "x"), (loaded.stage, loaded.Name));
		Assert.Equal(saved.enemyNextTime, loaded.enemyNextTime);
		Assert.Equal(saved.gotRareChar, loaded.gotRareChar);
		// A file that was never written loads as null instead of throwing.
		Assert.Null(MsgPackHelper.Load("missing.dat", typeof(UserData.StoredData)));
	}

	[Fact]
	public void TapjoyShowsOnlyReadyContentAndQuitsUnlessOnIPhone()
	{
		Play.LaunchAtStage(2, d => d.itemNum = 1);
		TapjoyIntegration.LoadContent();
		Assert.True(TapjoyIntegration.contentReady);
		// Music is paused first so that showing content can be seen resuming it.
		BGMManager.instance.GetComponent<AudioSource>().Pause();
		TapjoyIntegration.showContent();
		// One item is granted: 1 becomes 2.
		Assert.Equal(2, Data.itemNum);
		Assert.True(BGMManager.instance.GetComponent<AudioSource>().isPlaying);
		// A second show grants nothing; the count stays at 2.
		TapjoyIntegration.showContent();
		Assert.Equal(2, Data.itemNum);
		// On iPhone Quit must not end the app; finally sets the platform back to Android even if
		// the call throws.
		Application.platform = RuntimePlatform.IPhonePlayer;
		try { TapjoyIntegration.Quit(); } finally { Application.platform = RuntimePlatform.Android; }
		Assert.False(Engine.HasQuit);
		// On Android the same call quits.
		TapjoyIntegration.Quit();
		Assert.True(Engine.HasQuit);
	}
}
