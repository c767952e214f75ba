/*
 * Plays stage transitions through the Main and story scenes: a stage clear and the next-stage
 * window, the ending routes chosen by stage and loop count, the item window, the tutorial's item
 * steps, and recovery from a missing asset bundle. Tests build a save with Play.LaunchAtStage or
 * Play.LaunchInto. They drive it with debug buttons, taps and Play.Click, then read UserData,
 * scene objects and Engine state. Several tests keep the old Main instance to tell a scene reload
 * from the same scene staying up. The bundle test points WWW_ROOT at a temporary copy of the www
 * folder and restores the variable in finally.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Stage clear and routing, the next-stage window, the item window and the bundle failure.</summary>
public class StageFlowTests
{
	static UserData.StoredData Data => UserData.instance.data;
	static GameObject Find(string name) => GameObject.Find(name);

	[Fact]
	public void ClearedStageShowsNextStageWindowWhoseButtonLoadsTheNextStage()
	{
		Play.LaunchAtStage(2);
		Play.Run(1f);
		Play.Click("DebugWindow", "BeforeClearButton");
		// After the debug pre-clear, the first enemy is tapped up to 20 times, 1.2 s apart,
		// stopping once currentExp reaches 10.
		for (int i = 0; i < 20 && Data.currentExp < 10; i++) { Play.Tap(GameObject.FindGameObjectsWithTag("enemy")[0]); Play.Run(1.2f); }
		Assert.True(Play.Until(() => Find("Story") != null, 5f));
		// Clicks through the ending story, at most 10 pages, 1.5 s apart.
		for (int i = 0; i < 10 && Find("Story") != null; i++) { Play.Click("Story", "onClick"); Play.Run(1.5f); }
		NextStageProcess next = Find("NextStageWin(Clone)").GetComponent<NextStageProcess>();
		Assert.True(next.waitText.activeSelf);
		Assert.False(next.nextButton.activeSelf);
		// The window starts waiting with the bar at 0.6; within 8 s the button appears and the bar
		// fills to 1.
		Assert.Equal(0.6f, next.progressBar.fillAmount);
		Assert.True(Play.Until(() => next.nextButton.activeSelf, 8f));
		Assert.False(next.waitText.activeSelf);
		Assert.Equal(1f, next.progressBar.fillAmount);
		// Kept so the wait can tell the reloaded Main from the one already running.
		Main old = Main.instance;
		Play.Run(0.1f);
		Play.Click("nextButton", "OnClick");
		Assert.True(Play.Until(() => Main.instance != null && Main.instance != old && Main.instance.StageTitle.text != "", 5f));
		Assert.Equal(StageData.MasterByID(3).name, Main.instance.StageTitle.text);
		// stageComp is zero-based: index 1 marks stage 2 cleared.
		Assert.Equal(1, Data.stageComp[1]);
	}

	/// <summary>
	/// The stage's ending story skipped through, from a save with clearCount and doubleExp: the next
	/// stage, loop count, items, the window shown (null: Main reloaded), the side story opened (0: none).
	/// </summary>
	[Theory]
	[InlineData(6, 0, false, 7, 0, 0, "NextStageWin(Clone)", 6)]
	[InlineData(7, 0, false, 8, 0, 0, "NextStageWin(Clone)", 7)]
	[InlineData(7, 1, false, 9, 1, 0, "NextStageWin(Clone)", 0)]
	[InlineData(8, 0, false, 10, 0, 0, "NextStageWin(Clone)", 8)]
	[InlineData(9, 1, false, 11, 1, 0, "NextStageWin(Clone)", 10)]
	[InlineData(10, 0, true, 1, 1, 2, "ClearBonusWin(Clone)", 9)]
	[InlineData(11, 1, false, 1, 2, 0, null, 11)]
	public void EndingRoutesToTheNextStage(int stage, int loop, bool doubleExp, int nextStage, int nextLoop, int items, string window, int side)
	{
		// Masters are loaded before the launch because the save is built from the stage's last
		// scene and that scene's first text id.
		TextManageData.LoadMasters();
		int last = TextManageData.GetByStage(stage).Max(m => m.scene);
		// Puts the save just before the ending: last scene, endSceneFlg on and the story
		// unfinished, so skipping runs the ending route.
		Play.LaunchAtStage(stage, d => { d.clearCount = loop; d.doubleExp = doubleExp; d.scene = last; d.endSceneFlg = true; d.storyComplete = false; d.textManageProgress = TextManageData.GetByStageAndScene(stage, last)[0].id; });
		Assert.True(Play.Until(() => Find("Story") != null, 5f));
		Main old = Main.instance;
		Play.Click("Story", "OnSkipButtonClick");
		// Scene becomes 2 on the next stage, or 1 when the route wraps to stage 1; row (7, 1)
		// gives stage 9, scene 2, loop 1, no items.
		Assert.Equal((nextStage, nextStage == 1 ? 1 : 2, nextLoop, items), (Data.stage, Data.scene, Data.clearCount, Data.itemNum));
		if (window != null) Assert.NotNull(Find(window)); else Assert.True(Main.instance != old && Engine.CurrentScene == "Main");
		// For row (7, 1): stageComp[6] is 1, side 0 leaves storyBadge false and every
		// sideStoryOpen entry 0, and gotStoryChar[6] is 1.
		Assert.Equal(1, Data.stageComp[stage - 1]);
		Assert.Equal(side > 0, Data.storyBadge);
		for (int i = 0; i < Data.sideStoryOpen.Length; i++) Assert.Equal(i == side - 1 ? 1 : 0, Data.sideStoryOpen[i]);
		if (stage <= 10) Assert.Equal(1, Data.gotStoryChar[stage - 1]);
		// Only stage 6's ending sets gotFriendChar[1].
		Assert.Equal(stage == 6 ? 1 : 0, Data.gotFriendChar[1]);
		// The clear bonus window, reached from stage 10 with doubleExp, must lead through its OK
		// button to a reloaded Main with the story open.
		if (window == "ClearBonusWin(Clone)")
		{
			Play.Click("okButton", "OnClick");
			Assert.True(Play.Until(() => Main.instance != null && Main.instance != old && Find("Story") != null, 8f));
		}
	}

	[Fact]
	public void ItemUseReplacesTheCreaturesBehindTheFadeAndDoesNothingWithoutAnItem()
	{
		Play.LaunchAtStage(3);
		Play.Run(1f);
		Play.Click("Main", "OnClickOpenItemWin");
		// With no items, Use keeps the window open and starts no fade.
		Play.Click("ItemWindow(Clone)", "OnClickUse");
		Assert.NotNull(Find("ItemWindow(Clone)"));
		Assert.False(Main.instance.frontFadeMain.activeSelf);
		Play.Click("ItemWindow(Clone)", "OnClickClose");
		Assert.Null(Find("ItemWindow(Clone)"));
		// Two debug clicks give two items.
		Play.Click("DebugWindow", "ItemButtonOnClick");
		Play.Click("DebugWindow", "ItemButtonOnClick");
		GameObject[] before = GameObject.FindGameObjectsWithTag("enemy");
		Play.Click("Main", "OnClickOpenItemWin");
		Assert.Equal("2", Find("itemNumText").GetComponent<Text>().text);
		Play.Click("ItemWindow(Clone)", "OnClickUse");
		Assert.Null(Find("ItemWindow(Clone)"));
		Assert.Equal("1", Main.instance.ItemNumText.text);
		// Using one item closes the window, shows 1, covers Main with the fade and blocks taps.
		Assert.True(Main.instance.frontFadeMain.activeSelf && !Main.instance.TapEnableFlg);
		Play.Run(8f);
		// After 8 s all ten enemies seen before are destroyed and ten new ones exist, with taps
		// back on and the fade gone.
		Assert.Equal(10, before.Length);
		Assert.All(before, e => Assert.True(e == null));
		Assert.Equal(10, GameObject.FindGameObjectsWithTag("enemy").Length);
		Assert.True(Main.instance.TapEnableFlg && !Main.instance.frontFadeMain.activeSelf);
	}

	[Fact]
	public void TutorialItemStepsRunFromTheResumedStepTo999()
	{
		// Quit while the item step was open (61): the launch rolls it back to 50.
		Play.LaunchInto(d => { d.stage = 1; d.scene = 2; d.tutoProgress = 61; d.currentExp = 6; d.textManageProgress = 1; d.storyComplete = true; });
		// The rolled-back step moves on to 51 and grants the item the tutorial needs.
		Assert.True(Play.Until(() => Data.tutoProgress == 51, 3f));
		Assert.Equal(1, Data.itemNum);
		// Each action moves one step: this click to 61, opening the item window to 71, using the
		// item to 72 with the count back at 0.
		Play.Click("TutoWindow", "OnClick");
		Assert.Equal(61, Data.tutoProgress);
		Play.Click("Main", "OnClickOpenItemWin");
		Assert.Equal(71, Data.tutoProgress);
		Play.Click("ItemWindow(Clone)", "OnClickUse");
		Assert.Equal((72, 0), (Data.tutoProgress, Data.itemNum));
		// Step 81 comes on its own within 9 s; its click ends the tutorial at 999 and removes the
		// TutorialController.
		Assert.True(Play.Until(() => Data.tutoProgress == 81, 9f));
		Play.Click("TutoWindow", "OnClick");
		Assert.Equal(999, Data.tutoProgress);
		Assert.Null(Find("TutorialController"));
	}

	[Fact]
	public void MissingBundleRetriesThreeTimesThenDialogReturnsToSplash()
	{
		// Kept so finally can restore it.
		string old = Environment.GetEnvironmentVariable("WWW_ROOT");
		string root = Path.Combine(Path.GetTempPath(), "gametest-www-" + Guid.NewGuid().ToString("N"));
		string src = Path.Combine(AppContext.BaseDirectory, "www");
		// Copies every file except those named sound, so that bundle cannot be found.
		foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories).Where(f => Path.GetFileName(f) != "sound"))
		{
			// The relative part keeps its leading separator, so it is appended to root by
			// concatenation; Path.Combine would drop root for a rooted second part.
			Directory.CreateDirectory(Path.GetDirectoryName(root + f.Substring(src.Length)));
			File.Copy(f, root + f.Substring(src.Length));
		}
		Environment.SetEnvironmentVariable("WWW_ROOT", root);
		try
		{
			Play.LaunchAtStage(2);
			float start = Time.time;
			Assert.True(Play.Until(() => Find("NormalDialogWindow(Clone)") != null, 8f));
			// Three failed tries bring the dialog 3 to 4 s after launch, leaving failedCount 3 and
			// loaded false.
			Assert.InRange(Time.time - start, 3f, 4f);
			Assert.Equal((3, false), (AssetBundleController.instance.failedCount, AssetBundleController.instance.loaded));
			Assert.Equal(TextData.MasterByID(2400).text, Find("DialogText").GetComponent<Text>().text);
			// Yes returns to Splash; the objects that outlive scene loads must still exist exactly
			// once after Splash loads again.
			Play.Click("NormalDialogWindow(Clone)", "OnClickYes");
			Assert.Equal("Splash", Engine.CurrentScene);
			foreach (string name in new[] { "PurchaseController", "AdsController", "Parse", "SplashCanvas" })
				Assert.Single(Engine.AllObjects, o => o.name == name);
		}
		finally { Environment.SetEnvironmentVariable("WWW_ROOT", old); }
	}
}
