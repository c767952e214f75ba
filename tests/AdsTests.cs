/*
 * Exercises how the video-reward network is drawn from the ad settings in three ways. The Theory
 * plays stage 2 with a friend carrying the reward. The second test loads the settings from the
 * server folder at launch and then makes a reload fail. The last draws by ratio over hand-built
 * settings. The Theory zeroes one network's ratio so the draw is fixed, then checks the video log,
 * the item count and the saved counters after the friend's dialog.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The video reward friend and the ad settings it draws its network from.</summary>
public class AdsTests
{
	static UserData.StoredData Data => UserData.instance.data;

	/// <summary>
	/// type defaults to 0; the draw tests show only type-0 entries take part in the movie draw.
	/// </summary>
	static AdsSettingData Ad(int id, int ratio, int type = 0) => new AdsSettingData { id = id, ratio = ratio, type = type };

	/// <summary>Tapjoy's video, AdStir's video, then a refusal: each as the draw decides; the friend leaves after each.</summary>
	[Theory]
	[InlineData(0, true, "Tapjoy: video played to its end")]
	[InlineData(1, true, "AdStir video played to its end")]
	[InlineData(0, false, null)]
	public void FriendOffersTheDrawnNetworksVideoAndLeaves(int network, bool yes, string video)
	{
		Play.LaunchAtStage(2, d => { d.itemNum = 2; d.movieRewardCount = 5; d.nextMaxMovieRewardCount = 5; d.nextMovieCountDate = DateTime.Today.ToString("yyyyMMdd"); });
		// Ids 0 and 1 are the two networks; zeroing the other one's ratio leaves only the chosen
		// one drawable, e.g. network 1 zeroes id 0.
		AdsSettingData.MasterByID(1 - network).ratio = 0;
		Assert.True(Play.Until(() => Data.movieRewardChar == 2, 5f));
		Assert.Equal(network, AdsController.instance.movieData.id);
		GameObject friend = Main.instance.friend;
		// Waits until the friend's own collider answers at its position and it has walked in past
		// x 1.6, so the tap below reaches it.
		Assert.True(Play.Until(() => Physics2D.OverlapPoint(friend.transform.position)?.gameObject == friend && friend.transform.position.x > 1.6f, 15f));
		Play.Tap(friend);
		string log = Play.CaptureLog(() => Play.Click("ShowCMDialog(Clone)", yes ? "OnClickYes" : "OnClickNo"));
		if (video != null) Assert.Contains(video, log);
		// Accepting the video adds one item (2 to 3); refusing leaves 2.
		Assert.Equal(yes ? "3" : "2", Main.instance.ItemNumText.text);
		Assert.Null(GameObject.Find("ShowCMDialog(Clone)"));
		Assert.Equal(0, Data.movieRewardCount);
		Assert.Equal(0, Data.movieRewardChar);
		// The next cap is drawn afresh; only its range of 19 to 22 is fixed.
		Assert.InRange(Data.nextMaxMovieRewardCount, 19, 22);
		Assert.True(Play.Until(() => friend.transform.position.x <= -4.9f, 2f));
		var action = friend.GetComponent<FriendAction>();
		action.Eating();
		Assert.Equal("friend_" + ChibiCharData.GetCharIDByStageAndTarget(2, 1) + "_4", action.mainSprite.sprite.name);
	}

	[Fact]
	public void SettingsLoadFromTheServerAtLaunchAndKeepTheLastOnError()
	{
		AdsSettingData.Masters = null;
		Play.NewInstall();
		Engine.LoadScene("Splash");
		Assert.True(Play.Until(() => AdsSettingData.Masters != null, 1f));
		Assert.Equal(new[] { 0, 1 }, AdsSettingData.loadByType(0).Select(m => m.id));
		Assert.Equal("AdStir", AdsSettingData.MasterByID(1).adsName);
		Assert.Equal(3, AdsSettingData.MasterByID(0).ratio);
		Assert.Same(AdsSettingData.MasterByID(1), AdsSettingData.MasterByID(0).GetNext());
		Assert.Null(AdsSettingData.MasterByID(1).GetNext());
		AdsSettingData[] loaded = AdsSettingData.Masters;
		// Pointing WWW_ROOT at a folder that does not exist makes the reload fail, and the same
		// array instance must then stay in Masters.
		Environment.SetEnvironmentVariable("WWW_ROOT", Path.GetTempPath() + "no-www-" + Guid.NewGuid());
		try { AdsController.instance.StartCoroutine(AdsSettingData.loadFromWWW()); Play.Run(0.2f); }
		finally { Environment.SetEnvironmentVariable("WWW_ROOT", null); }
		Assert.Same(loaded, AdsSettingData.Masters);
	}

	[Fact]
	public void MovieKindIsDrawnByRatioAmongVideoEntries()
	{
		AdsSettingData[] saved = AdsSettingData.Masters;
		try
		{
			AdsSettingData.Masters = new[] { Ad(4, 0), Ad(6, 9, 1) };
			// No type-0 entry has a positive ratio, so the draw gives 0; the type-1 entry's ratio
			// 9 is not counted.
			Assert.Equal(0, AdsSettingData.RefreshMovieKind());
			AdsSettingData.Masters = new[] { Ad(2, 0), Ad(3, 1), Ad(5, 0), Ad(6, 9, 1) };
			Assert.All(Enumerable.Range(0, 50), _ => Assert.Equal(3, AdsSettingData.RefreshMovieKind()));
			AdsSettingData.Masters = new[] { Ad(0, 3), Ad(1, 1) };
			int[] draws = Enumerable.Range(0, 400).Select(_ => AdsSettingData.RefreshMovieKind()).ToArray();
			Assert.All(draws, k => Assert.Contains(k, new[] { 0, 1 }));
			// Ratios 3 and 1 expect about 300 of the 400 draws on id 0; the range 250 to 350
			// leaves room for chance.
			Assert.InRange(draws.Count(k => k == 0), 250, 350);
		}
		finally { AdsSettingData.Masters = saved; }
	}
}
