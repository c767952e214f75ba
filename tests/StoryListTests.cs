/*
 * Drives the game through the Play helper to check the story list and the title screen. Opening
 * the list after stage 2's clear turns the story badge off. A stage row replays its scenes behind
 * a background with the story BGM, and a side story window scrolls and closes with the main BGM
 * back. The title shows the saved stage's image, then resets scene and exp and asks to load Story.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryListTests
{
	static string Bgm => BGMManager.instance.GetComponent<AudioSource>().clip.name;
	/// <summary>
	/// The BGM expected after a story ends, read from the text master row for the player's current
	/// text progress.
	/// </summary>
	static string MainBgm => TextManageData.MasterByID(UserData.instance.data.textManageProgress).bgm;

	/// <summary>Stage 3 in play after stage 2's clear (its side story opened, the badge on), then the story list opened from the bottom bar.</summary>
	static void OpenListAfterStage2Clear()
	{
		Play.LaunchAtStage(3, d => { d.stageComp[1] = 1; d.sideStoryOpen[1] = 1; d.storyBadge = true; });
		Play.Click("BottomButtonController", "OnClickBtn1", 3);
	}

	[Fact]
	public void ClearedStageRowReplaysItsScenesInOrderAndLockedRowDoesNothing()
	{
		OpenListAfterStage2Clear();
		Assert.False(UserData.instance.data.storyBadge);
		Assert.False(Main.instance.StoryBadge.activeSelf);
		Assert.Equal("The Morning Market", GameObject.Find("storyItem2").GetComponent<ComebackStoryItem>().descriptionLabel.text);
		// Clicking storyItem1 must open no story within two seconds.
		Play.Click("storyItem1", "OnClick");
		Play.Run(2f);
		Assert.Null(GameObject.Find("Story"));

		GameObject bg = ComebackStoryController.instance.CBWinBG;
		Play.Click("storyItem2", "OnClick");
		var scenes = new List<int>();
		StoryPopupController story = null;
		// Each pass waits for a fresh popup with loaded text, records its scene, checks the
		// background and BGM, then skips to reach the next scene.
		for (int i = 0; i < 2; i++)
		{
			// Comparing with the previous instance stops the second pass from reading the popup it
			// just skipped.
			Assert.True(Play.Until(() => StoryPopupController.instance != story && StoryPopupController.instance.textManageData != null, 5f));
			story = StoryPopupController.instance;
			scenes.Add(story.textManageData.scene);
			Assert.True(bg.activeSelf);
			Assert.Equal("bgm_story", Bgm);
			story.OnSkipButtonClick();
		}
		Assert.True(Play.Until(() => !bg.activeSelf, 5f));
		Assert.Equal(new[] { 1, 3 }, scenes);
		Assert.Equal(MainBgm, Bgm);
		Play.Run(2f);
		Assert.Null(GameObject.Find("Story"));
	}

	[Fact]
	public void SideStoryScrollsWithItsBgmAndClosesByItselfOrByButton()
	{
		OpenListAfterStage2Clear();
		Play.Click("SideStoryItem(Clone)", "OnClick");
		// A second click must not open a second window.
		Play.Click("SideStoryItem(Clone)", "OnClick");
		GameObject[] wins = Engine.AllObjects.Where(o => o.name == "SideStoryWin(Clone)").ToArray();
		Assert.Single(wins);
		SideStoryWin win = wins[0].GetComponent<SideStoryWin>();
		Assert.Equal(SideStoryData.MasterByStageAndLoopCount(2, 0)[0].text, win.storyText.text);
		Assert.Equal("bgm_side", Bgm);
		Play.Run(3f);
		// Sampled after three seconds; y must still rise a second later, so the text keeps
		// scrolling.
		float y = win.scrollArea.transform.localPosition.y;
		Play.Run(1f);
		Assert.True(win.scrollArea.transform.localPosition.y > y);
		// Unity's overloaded equality makes a destroyed component compare equal to null, so this
		// waits for the window to close by itself.
		Assert.True(Play.Until(() => win == null, 15f));
		Assert.Equal(MainBgm, Bgm);

		Play.Click("SideStoryItem(Clone)", "OnClick");
		Play.Run(2f);
		Play.Click("SideStoryWin(Clone)", "OnClickClose");
		Assert.True(Play.Until(() => GameObject.Find("SideStoryWin(Clone)") == null, 1f));
		Assert.Equal(MainBgm, Bgm);
	}

	[Fact]
	public void TitleShowsTheSavedStageThenResetsTheSceneAndLoadsStory()
	{
		Play.NewInstall();
		UserData.instance.data.stage = 3;
		UserData.instance.data.scene = 2;
		UserData.instance.data.currentExp = 5;
		Engine.LoadScene("Title");
		Engine.Step(Play.Frame);
		Assert.Equal("IF_title3", GameObject.Find("TitleImage").GetComponent<Image>().sprite.name);
		Play.Run(5.8f);
		Assert.Equal(2, UserData.instance.data.scene);
		// The scene is still 2 at 5.8 s. Within the next 0.4 s it must reset to 1 and exp to 0,
		// and the log must show an error naming the Story level.
		string log = Play.CaptureLog(() => Play.Run(0.4f));
		Assert.Equal(1, UserData.instance.data.scene);
		Assert.Equal(0, UserData.instance.data.currentExp);
		Assert.Contains("Error: Level 'Story'", log);
	}
}
