/*
 * Plays the game through the Play driver and the host engine, checking what a user would see:
 * story balloons and add-ins, the stage intro, the tutorial steps, tapping creatures, experience
 * and its messages, the debug panel and dialogs. Each test starts from a save built by
 * Play.LaunchInto or LaunchAtStage, then steps frames, taps and presses buttons. State is read
 * back from the save (Data), from active Text objects and from tagged creatures. Creatures wander
 * and overlap, so taps go through Spot, which finds a point where the wanted creature is on top.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main loop as a user plays it: launch, stories, intro, tutorial, tapping, creatures, experience, debug panel, dialogs.</summary>
public class PlayTests
{
	static UserData.StoredData Data => UserData.instance.data;
	static GameObject[] Enemies => GameObject.FindGameObjectsWithTag("enemy");
	/// <summary>
	/// The first creature with status 0, not yet tapped; First throws when there is none.
	/// </summary>
	static Enemy Idle => Enemies.Select(o => o.GetComponent<Enemy>()).First(e => e.status == 0);
	/// <summary>
	/// Texts of the active objects with that name; each must carry a Text component.
	/// </summary>
	static string[] Texts(string name) => Engine.AllObjects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Text>().text).ToArray();

	/// <summary>A point of the creature's box where it is the topmost creature (those wander and overlap), or null.</summary>
	static Vector3? Spot(Enemy e)
	{
		BoxCollider2D box = e.GetComponent<BoxCollider2D>();
		Vector3 p = e.transform.position, s = e.transform.localScale;
		// A 5 by 5 grid at -0.4, -0.2, 0, 0.2 and 0.4 of the collider's size around its offset,
		// scaled by the transform: a box 1 wide at scale 2 gives x offsets from -0.8 to 0.8. The
		// first point where e has the highest sortOrder among the creatures there is returned.
		for (float i = -0.4f; i < 0.5f; i += 0.2f)
			for (float j = -0.4f; j < 0.5f; j += 0.2f)
			{
				Vector3 q = p + new Vector3((box.offset.x + box.size.x * i) * s.x, (box.offset.y + box.size.y * j) * s.y, 0);
				if (Physics2D.OverlapPointAll(q).Select(c => c.GetComponent<Enemy>()).Where(x => x != null).OrderByDescending(x => x.sortOrder).First() == e) return q;
			}
		return null;
	}

	/// <summary>A tap where the creature shows, then one frame.</summary>
	static void TapOnTop(Enemy e)
	{
		Vector3? spot = null;
		// Retried over frames, since a creature covered now can be clear later.
		Assert.True(Play.Until(() => (spot = Spot(e)) != null, 10f));
		Engine.Tap(Camera.main.WorldToScreenPoint(spot.Value));
		Engine.Step(Play.Frame);
	}

	/// <summary>Drink, then knock away: the creature's action runs to its end and destroys it.</summary>
	static void Knock(Enemy e)
	{
		// The first tap sets status 1; after 1.1 s a second tap knocks the creature away, and it
		// must be destroyed within 5 s.
		TapOnTop(e);
		Assert.Equal(1, e.status);
		Play.Run(1.1f);
		TapOnTop(e);
		Assert.True(Play.Until(() => e == null, 5f));
	}

	/// <summary>Story taps until cond holds.</summary>
	static bool TalkUntil(System.Func<bool> cond)
	{
		Assert.True(Play.Until(() => GameObject.Find("Story") != null, 5f));
		// At most 20 taps, each followed by up to a second of frames for cond to hold.
		for (int i = 0; i < 20 && !cond(); i++)
		{
			Play.Click("Story", "onClick");
			Play.Until(cond, 1f);
		}
		return cond();
	}

	/// <summary>A save at the start of a stage scene's story.</summary>
	static void LaunchIntoStory(int stage, int scene)
	{
		TextManageData.LoadMasters();
		// tutoProgress 999 puts the save past the tutorial, and the progress points at the scene's
		// first text entry.
		Play.LaunchInto(d => { d.stage = stage; d.scene = scene; d.tutoProgress = 999; d.textManageProgress = TextManageData.GetByStageAndScene(stage, scene)[0].id; });
	}

	/// <summary>The stage's first play-scene exp threshold that shows a message, and that message.</summary>
	static (int point, string text) Threshold(int stage)
	{
		TextManageData.LoadMasters();
		TextManageData m = TextManageData.GetByStageAndScene(stage, 2).First(t => t.text != "");
		// The colons in a message become CRLF line breaks when it is shown.
		return (m.point, m.text.Replace(":", "\r\n"));
	}

	[Fact]
	public void LaunchShowsTheOpeningStoryAndWipesAnUnfinishedTutorial()
	{
		// With no save at all, the launch opens on stage 1's opening story and the splash canvas
		// is gone.
		Play.LaunchInto(null);
		Assert.True(Play.Until(() => GameObject.Find("Story") != null, 2f));
		Assert.NotNull(StageData.Masters);
		Assert.Equal(1, StoryPopupController.instance.textManageData.scene);
		Assert.Null(GameObject.Find("SplashCanvas"));

		// A save caught mid-tutorial (step 21, 3 exp) is reset to 0 and 0, and the story runs
		// again.
		Play.LaunchInto(d => { d.tutoProgress = 21; d.currentExp = 3; d.scene = 2; d.storyComplete = true; });
		Assert.Equal(0, Data.tutoProgress);
		Assert.Equal(0, Data.currentExp);
		Assert.True(Play.Until(() => GameObject.Find("Story") != null, 2f));
	}

	[Fact]
	public void StoryShowsABalloonPerTapAndItsEndStartsTheStage()
	{
		Play.LaunchInto(null);
		Assert.True(Play.Until(() => Texts("msgTextObj").Length == 1, 5f));
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("fullchar"));
		Assert.True(TalkUntil(() => Texts("msgTextObj").Length == 3));
		TextManageData story = TextManageData.GetByStageAndScene(1, 1)[0];
		// The three balloons are the span's non-empty event texts, in order.
		Assert.Equal(EventTextData.Masters.Where(t => t.id >= story.start && t.id <= story.end && t.eventText != "").Select(t => t.eventText), Texts("msgTextObj"));
		Assert.True(TalkUntil(() => GameObject.Find("Story") == null));
		Assert.Equal(2, Data.scene);
		Assert.True(Data.storyComplete);
		// The story's end moves the save to scene 2, marks the story complete and puts six
		// creatures out.
		Assert.Equal(6, Enemies.Length);
	}

	[Fact]
	public void StoryAddInsShowTheirParts()
	{
		Play.LaunchInto(null);
		Assert.True(TalkUntil(() => GameObject.Find("TextViewAddIn") != null));
		Assert.Equal(StoryScriptData.Masters.First(c => c.pos == "TextViewAddIn").param1, Texts("MainText").Single());

		LaunchIntoStory(2, 1);
		Assert.True(TalkUntil(() => GameObject.Find("GokonStartTitle") != null));
		// After 0.6 s the team name starts with the stage name, and the type image sits at x -273,
		// checked to two decimals.
		Play.Run(0.6f);
		Assert.StartsWith(StageData.MasterByID(2).name, Texts("TeamName").Single());
		Assert.Equal(-273f, GameObject.Find("TeamTypeImage").transform.localPosition.x, 2);
		Assert.True(Play.Until(() => GameObject.Find("GokonStartTitle")?.transform.localPosition.y == 0f, 2f));

		LaunchIntoStory(4, 1);
		Assert.True(TalkUntil(() => GameObject.Find("HeadLabel") != null));
		float x = GameObject.Find("view").transform.localPosition.x;
		Play.Run(0.5f);
		// The view under the head label scrolls left by more than 50 units in half a second.
		Assert.True(GameObject.Find("view").transform.localPosition.x < x - 50);

		LaunchIntoStory(11, 3);
		Assert.True(Play.Until(() => GameObject.Find("StaffrollController") != null, 5f));
		Assert.True(TalkUntil(() => GameObject.Find("EndMessage") != null));
		string first = TextData.MasterByID(2101).text;
		// The wait allows 2 s, then 0.2 s per character, plus 1 s to spare: a 10-character line
		// gets 5 s.
		Assert.True(Play.Until(() => Texts("Message").FirstOrDefault() == first, 2f + first.Length * 0.2f + 1f));
		Assert.Equal(0f, GameObject.Find("EndMessage").GetComponent<EndMessage>().Fade.color.a);
		Assert.True(Play.Until(() => GameObject.Find("scr").transform.localPosition.y > 100, 10f));

		LaunchIntoStory(10, 3);
		Assert.True(TalkUntil(() => GameObject.Find("Stage10Select") != null));
		// While Stage10Select is shown, a story tap and two seconds of frames leave the choice
		// open.
		Play.Click("Story", "onClick");
		Play.Run(2f);
		Assert.NotNull(GameObject.Find("Stage10Select"));
		// Choosing stage 11 marks stage 10 complete in stageComp[9] (the index is zero-based) and
		// opens stage 11's story.
		Play.Click("Stage10Select", "JumpStage", 11);
		Assert.Equal(1, Data.stageComp[9]);
		Assert.True(Play.Until(() => GameObject.Find("Story") != null, 5f));
		Assert.Equal(11, StoryPopupController.instance.textManageData.stage);
		Play.Run(1f);
		Play.Click("Story", "OnSkipButtonClick");
		Assert.True(Play.Until(() => Data.scene == 2, 5f));
		Assert.Equal(11, Data.stage);
	}

	[Fact]
	public void StageIntroWalksInWithSixCreaturesThenAsksToShareOnLaterStages()
	{
		Play.LaunchInto(null);
		Assert.True(Play.Until(() => GameObject.Find("Story") != null, 1f));
		Play.Click("Story", "OnSkipButtonClick");
		Assert.Equal(6, Enemies.Length);
		Assert.NotNull(GameObject.Find("tutoenemy"));
		// Taps stay off while the intro plays and come on within 8 s, with the player at x 0.
		Assert.False(Main.instance.TapEnableFlg);
		Assert.True(Play.Until(() => Main.instance.TapEnableFlg, 8f));
		Assert.Equal(0f, Main.instance.mainPlayer.transform.position.x, 2);
		Assert.True(Data.stageInitFlg);

		// A later stage with stageInitFlg false asks to share (text 35), and refusing leads to a
		// second dialog (text 2207).
		Play.LaunchAtStage(4, d => d.stageInitFlg = false);
		Assert.True(Play.Until(() => GameObject.Find("NormalDialogWindow(Clone)") != null, 10f));
		Assert.Contains(TextData.MasterByID(35).text, Texts("DialogText").Single());
		Play.Click("NormalDialogWindow(Clone)", "OnClickNo");
		Assert.Contains(TextData.MasterByID(2207).text, Texts("DialogText").Single());
	}

	[Fact]
	public void TutorialWindowsFollowSteps5To50()
	{
		Play.LaunchInto(null);
		Assert.True(Play.Until(() => GameObject.Find("Story") != null, 1f));
		Play.Click("Story", "OnSkipButtonClick");
		Assert.True(Play.Until(() => Texts("winText").Length == 1, 10f));
		Assert.Equal(TextData.MasterByID(2000).text, Texts("winText")[0]);
		Assert.Single(GameObject.FindGameObjectsWithTag("finger"));
		// After 5.2 s a second finger joins the first.
		Play.Run(5.2f);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("finger").Length);

		Enemy tuto = GameObject.Find("tutoenemy").GetComponent<Enemy>();
		Play.Tap(tuto.gameObject);
		// Each tap on the tutorial creature moves tutoProgress on, to 21 and then 41, by which
		// point the fingers are gone.
		Assert.True(Play.Until(() => Data.tutoProgress == 21, 2f));
		Assert.Equal(TextData.MasterByID(2010).text, Texts("winText")[0]);
		Play.Tap(tuto.gameObject);
		Assert.True(Play.Until(() => Data.tutoProgress == 41, 3f));
		Assert.Equal(TextData.MasterByID(2020).text, Texts("winText")[0]);
		Assert.Empty(GameObject.FindGameObjectsWithTag("finger"));

		Play.Click("TutoWindow(Clone)", "OnClick");
		Assert.True(Play.Until(() => Texts("winText").Length == 0, 2f));
		while (Enemies.Length > 0) Knock(Idle);
		Assert.Equal(6, Data.currentExp);
		Assert.Equal(51, Data.tutoProgress);
		Assert.Equal(1, Data.itemNum);
		Assert.Equal(TextData.MasterByID(2030).text, Texts("winText").Single());
	}

	[Fact]
	public void EveryStagesKnockAwayRunsToItsEnd()
	{
		for (int stage = 1; stage <= 11; stage++)
		{
			Play.LaunchAtStage(stage);
			// The play scene fills to ten creatures; one knock leaves nine, adds one exp and
			// queues one refill timer.
			Assert.True(Play.Until(() => Enemies.Length == 10, 5f));
			Knock(Idle);
			Assert.False(Main.instance.playerMoving);
			Assert.Equal(1, Data.currentExp);
			Assert.Single(Data.enemyNextTime);
			Assert.Equal(9, Enemies.Length);
		}
		var player = Main.instance.mainPlayer.GetComponent<PlayerAction>();
		// Eating and then Walk: after a second the player shows sprites[4].
		player.Eating();
		player.Walk();
		Play.Run(1f);
		Assert.Same(player.sprites[4], player.mainSprite.sprite);
	}

	[Fact]
	public void PopulationStaysAtTenThroughPauseAndRefillsFromTimers()
	{
		Play.LaunchAtStage(3);
		Assert.True(Play.Until(() => Enemies.Length == 10, 5f));
		Knock(Idle);
		GameObject[] left = Enemies;
		Engine.Pause(true);
		// Pausing writes the number of creatures out, 9, to the save; resuming keeps the same
		// objects and spawns none.
		Assert.Equal(9, Data.inChar);
		Engine.Pause(false);
		Play.Run(1f);
		Assert.Equal(left, Enemies);
		Assert.Single(Data.enemyNextTime);

		// A timer one second in the past is due, so the next frames refill to ten and empty the
		// list.
		Data.enemyNextTime[0] = TimeHelper.TickSec() - 1;
		Play.Run(0.1f);
		Assert.Equal(10, Enemies.Length);
		Assert.Empty(Data.enemyNextTime);
	}

	[Fact]
	public void ExperienceShowsThresholdMessagesAndTheClearPointStartsTheNextScene()
	{
		var (point, text) = Threshold(2);
		// Starting one point below the threshold, a single knock reaches it.
		Play.LaunchAtStage(2, d => d.currentExp = point - 1);
		Assert.True(Play.Until(() => Enemies.Length == 10, 5f));
		Knock(Idle);
		Assert.Equal(point.ToString(), Texts("currentExpObj").Single());
		// The meter fill is point / clearpoint, e.g. 5 of 20 gives 0.25, checked to three
		// decimals.
		Assert.Equal((float)point / StageData.MasterByID(2).clearpoint, GameObject.Find("expMeterObj").GetComponent<Image>().fillAmount, 3);
		Assert.Equal(text, Texts("winText").Single());
		// The threshold message goes away after about five seconds.
		Play.Run(5.1f);
		Assert.Empty(Texts("winText"));

		// At clearpoint - 1, a knock clears the stage: taps go off and scene 3's story starts.
		Data.currentExp = StageData.MasterByID(2).clearpoint - 1;
		Knock(Idle);
		Assert.False(Main.instance.TapEnableFlg);
		Assert.True(Play.Until(() => GameObject.Find("Story") != null, 4f));
		Assert.Equal(3, StoryPopupController.instance.textManageData.scene);
		Assert.Equal(3, Data.scene);
	}

	[Fact]
	public void DebugPanelEditsTheSaveAndJumpsToAStage()
	{
		Play.LaunchAtStage(3);
		Assert.True(Play.Until(() => Enemies.Length == 10, 5f));
		// The item button adds one item and the up button one exp, as the two labels show.
		Play.Click("DebugWindow", "ItemButtonOnClick");
		Play.Click("DebugWindow", "upbuttonOnClick");
		Assert.Equal("1", Texts("ItemNumText").Single());
		Assert.Equal("1", Texts("currentExpObj").Single());
		// BeforeClear puts the save one point under the clear point, so the next up press opens
		// the story.
		Play.Click("DebugWindow", "BeforeClearButton");
		Assert.Equal(StageData.MasterByID(3).clearpoint - 1, Data.currentExp);
		Play.Click("DebugWindow", "upbuttonOnClick");
		Assert.True(Play.Until(() => GameObject.Find("Story") != null, 4f));

		for (int i = 0; i < 4; i++) Play.Click("DebugWindow", "StageChange", 0);
		Assert.Equal("5", Texts("StageLabel").Single());
		// JumpStage writes the label's stage, 5, to the save, with exp back at 0 and a dialog
		// within 15 s.
		Play.Click("DebugWindow", "JumpStage");
		Assert.Equal(5, Data.stage);
		Assert.True(Play.Until(() => GameObject.Find("NormalDialogWindow(Clone)") != null, 15f));
		Assert.Equal(0, Data.currentExp);

		// Reset returns the save to stage 1 with the tutorial at 0.
		Play.Click("DebugWindow", "ResetButtonOnClick");
		Assert.Equal(1, Data.stage);
		Assert.Equal(0, Data.tutoProgress);
	}

	[Fact]
	public void SettingWindowAndDialogsAnswerTheirButtons()
	{
		Play.LaunchInto(null);
		// The setting window is built by hand with its three labels; a tenth of a second later
		// they hold texts 4, 5 and 6.
		GameObject setting = Scenes.Obj("SettingWindow", null, typeof(SettingWindow));
		foreach (string n in new[] { "TitleLabel", "Label1", "Label2" }) Scenes.Obj(n, setting, typeof(Text));
		Engine.Bind(setting);
		Play.Run(0.1f);
		Assert.Equal(new[] { 4, 5, 6 }.Select(id => TextData.MasterByID(id).text), new[] { "TitleLabel", "Label1", "Label2" }.Select(n => Texts(n).Single()));
		Play.Click("SettingWindow", "OnClickEnter");
		Assert.Null(GameObject.Find("SettingWindow"));

		var answers = new List<bool>();
		// These are the labels for yes, no and submit: the submit dialog later shows only Fine.
		DialogManager.Instance.SetLabel("Sure", "Nope", "Fine");
		DialogManager.Instance.ShowSelectDialog("Title", "Question?", answers.Add);
		// A titled dialog joins the title and the message with a newline.
		Assert.Equal(new[] { "Title\nQuestion?", "Sure", "Nope" }, new[] { "DialogText", "YButtonText", "NButtonText" }.Select(n => Texts(n).Single()));
		Play.Click("NormalDialogWindow(Clone)", "OnClickNo");
		DialogManager.Instance.ShowSelectDialog("Plain?", answers.Add);
		Assert.Equal("Plain?", Texts("DialogText").Single());
		Play.Click("NormalDialogWindow(Clone)", "OnClickYes");
		DialogManager.Instance.ShowSubmitDialog("Done.", answers.Add);
		Assert.Equal(new[] { "Fine" }, Texts("YButtonText"));
		Assert.Empty(Texts("NButtonText"));
		Play.Click("NormalDialogWindow(Clone)", "OnClickYes");
		// Callbacks come in press order: No, then Yes, then the submit's Yes.
		Assert.Equal(new[] { false, true, true }, answers);
		Assert.Null(GameObject.Find("NormalDialogWindow(Clone)"));
	}

	[Fact]
	public void TapGuardsEachStopATap()
	{
		Play.LaunchAtStage(3);
		Assert.True(Play.Until(() => Enemies.Length == 10, 5f));
		Enemy e = Idle;
		// Each guard alone stops the tap: taps disabled, player moving, tutorial at step 40, then
		// an open dialog. The creature stays at status 0 through all four.
		Main.instance.SetTapEnabelFlg(false);
		TapOnTop(e);
		Main.instance.SetTapEnabelFlg(true);
		Main.instance.playerMoving = true;
		TapOnTop(e);
		Main.instance.playerMoving = false;
		Data.tutoProgress = 40;
		TapOnTop(e);
		Data.tutoProgress = 999;
		DialogManager.Instance.ShowSubmitDialog("Open", r => { });
		TapOnTop(e);
		Assert.Equal(0, e.status);
		Play.Click("NormalDialogWindow(Clone)", "OnClickYes");

		// Two taps a frame apart give status 1 only; after 0.6 s a third tap gives 2.
		TapOnTop(e);
		TapOnTop(e);
		Assert.Equal(1, e.status);
		Play.Run(0.6f);
		TapOnTop(e);
		Assert.Equal(2, e.status);
	}

	[Fact]
	public void TopmostCreatureTakesTheTapAndDoubleExpGivesTwo()
	{
		var (point, text) = Threshold(3);
		Play.LaunchAtStage(3, d => { d.doubleExp = true; d.currentExp = point - 1; });
		Assert.True(Play.Until(() => Enemies.Length == 10, 5f));
		Enemy[] two = Enemies.Take(2).Select(o => o.GetComponent<Enemy>()).ToArray();
		// All tweens stop, random walks wait, and every creature moves 50 units up, so only the
		// two placed 0.4 apart overlap at the tap.
		foreach (GameObject o in Enemies) { iTween.Stop(o); o.GetComponent<Enemy>().randomWalkStartTime = 99999f; o.transform.position += new Vector3(0, 50f, 0); }
		two[0].transform.position = new Vector3(0.5f, 0f, 0f);
		two[1].transform.position = new Vector3(0.5f, -0.4f, 0f);
		Play.Run(0.1f);
		Play.Tap(two[0].gameObject);
		// The tap aimed at the first creature goes to the second, which is on top.
		Assert.Equal(new[] { 0, 1 }, two.Select(x => x.status));

		Play.Run(0.6f);
		Play.Tap(two[1].gameObject);
		Assert.True(Play.Until(() => two[1] == null, 5f));
		// doubleExp gives 2 per knock, so point - 1 + 2 = point + 1, and the threshold message
		// still shows.
		Assert.Equal(point + 1, Data.currentExp);
		Assert.Equal(text, Texts("winText").Single());
	}
}
