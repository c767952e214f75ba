/*
 * Follows the share, app review and shop flows through the Main scene. Tests launch at a stage and
 * find dialogs by their instantiated clone names. Buttons are pressed with Play.Click, and results
 * are read from UserData, the scene's Text components and the captured log, where share and
 * OpenURL calls appear as lines. Relaunch restarts from Splash over the same save and waits for
 * Main plus at least one enemy, so launch-time grants can be checked after it. A purchase succeeds
 * only when Store.ApproveNextPurchase was called before its click.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShareShopTests
{
	static GameObject Dialog() => GameObject.Find("NormalDialogWindow(Clone)");
	static GameObject Shop() => GameObject.Find("PurchaseWindow(Clone)");
	static UserData.StoredData Data => UserData.instance.data;

	/// <summary>The next launch on the same save, as a new process would start it.</summary>
	static void Relaunch()
	{
		Play.Restart();
		Engine.LoadScene("Splash");
		Assert.True(Play.Until(() => Engine.CurrentScene == "Main" && Main.instance != null, 15f));
		// Waiting for an enemy as well as Main lets the launch finish before the item count is
		// read.
		Assert.True(Play.Until(() => GameObject.FindGameObjectsWithTag("enemy").Length > 0, 10f));
	}

	[Fact]
	public void StageFourIntroSharesThenReviewYesOpensStoreAndNextLaunchGivesOneItem()
	{
		// With stageInitFlg false the launch asks the share question, expected within 12 s.
		Play.LaunchAtStage(4, d => d.stageInitFlg = false);
		Assert.True(Play.Until(() => Dialog() != null, 12f));
		// Yes shares the stage 4 share text and writes screenshot.png under persistentDataPath;
		// the review prompt, text 2207, then takes over the dialog.
		string log = Play.CaptureLog(() => { Play.Click("NormalDialogWindow(Clone)", "OnClickYes"); Play.Run(0.1f); });
		Assert.Contains("Share: " + StageData.MasterByID(4).shareText, log);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "screenshot.png")));
		Assert.Contains(TextData.MasterByID(2207).text, Dialog().GetComponentInChildren<Text>().text);
		// Review Yes opens the store page and sets appReview, but the item is only granted on the
		// next launch.
		log = Play.CaptureLog(() => Play.Click("NormalDialogWindow(Clone)", "OnClickYes"));
		Assert.Contains("OpenURL https://play.google.com/store/apps/details", log);
		Assert.True(Data.appReview);
		Assert.Equal(0, Data.itemNum);
		Relaunch();
		Assert.Equal(1, Data.itemNum);
		// A pause and resume and then a second relaunch must not grant the item again, so the
		// count stays at 1.
		Engine.Pause(true); Engine.Pause(false); Play.Run(0.1f);
		Relaunch();
		Assert.Equal(1, Data.itemNum);
	}

	[Fact]
	public void ReviewIsOfferedAfterTheShareQuestionsNoOnlyOnStagesFourEightNineUntilAnswered()
	{
		// Stage 9 is a review stage: answering No to the share question still leads to the review
		// prompt.
		Play.LaunchAtStage(9, d => d.stageInitFlg = false);
		Assert.True(Play.Until(() => Dialog() != null, 12f));
		Play.Click("NormalDialogWindow(Clone)", "OnClickNo");
		Assert.Contains(TextData.MasterByID(2207).text, Dialog().GetComponentInChildren<Text>().text);
		Play.Click("NormalDialogWindow(Clone)", "OnClickNo");
		Assert.False(Data.appReview);
		// ShowReviewDialog opens nothing on stages 3, 5, 7 and 10; on stage 8 it opens the prompt.
		foreach (int stage in new[] { 3, 5, 7, 10 }) { Data.stage = stage; Main.instance.ShowReviewDialog(); }
		Play.Run(0.1f);
		Assert.Null(Dialog());
		Data.stage = 8;
		Main.instance.ShowReviewDialog();
		Play.Click("NormalDialogWindow(Clone)", "OnClickNo");
		// appReviewNeverShow blocks both ShowReviewDialog and ReviewRequestHelper.ReviewRequest.
		Data.appReviewNeverShow = true;
		Data.stage = 9;
		Main.instance.ShowReviewDialog();
		ReviewRequestHelper.ReviewRequest();
		Play.Run(0.1f);
		Assert.Null(Dialog());
		Data.appReviewNeverShow = false;
		// With the flag cleared, ReviewRequest shows text 11, and Yes opens a URL and sets
		// appReview.
		ReviewRequestHelper.ReviewRequest();
		Assert.Equal(TextData.MasterByID(11).text, Dialog().GetComponentInChildren<Text>().text);
		Assert.Contains("OpenURL http://www.yahoo.co.jp", Play.CaptureLog(() => Play.Click("NormalDialogWindow(Clone)", "OnClickYes")));
		Assert.True(Data.appReview);
	}

	[Fact]
	public void ReviewDialogButtonsEachLeadToShareDialogWhoseYesSharesOnLineForAnItem()
	{
		Play.LaunchAtStage(8);
		string log = Play.CaptureLog(() =>
		{
			// Each round builds a fresh ReviewDialog under the UI root; every button must open the
			// share dialog, and only the Yes round answers Yes to sharing.
			foreach (string button in new[] { "OnClickNo", "OnClickAfter", "OnClickYes" })
			{
				var review = new GameObject("ReviewDialog").AddComponent<ReviewDialogController>();
				review.transform.SetParent(Main.instance.uiroot.transform, false);
				Play.Run(0.1f);
				Play.Click("ReviewDialog", button);
				Assert.NotNull(GameObject.Find("ShareDialog(Clone)"));
				Play.Run(0.1f);
				Play.Click("ShareDialog(Clone)", button == "OnClickYes" ? "OnClickYes" : "OnClickNo");
				Assert.Null(GameObject.Find("ShareDialog(Clone)"));
			}
		});
		// After three rounds never-show and appReview are set, and the single share Yes grants one
		// item, shown as 1.
		Assert.True(Data.appReviewNeverShow);
		Assert.True(Data.appReview);
		Assert.Equal(1, Data.itemNum);
		Assert.Equal("1", GameObject.Find("ItemNumText").GetComponent<Text>().text);
		// The share URL carries the stage 8 share text escaped with Uri.EscapeDataString.
		Assert.Contains("OpenURL line://msg/text/" + Uri.EscapeDataString(StageData.MasterByID(8).shareText), log);
	}

	[Fact]
	public void StoryShareButtonSharesTheStageTextWithoutReview()
	{
		Play.LaunchInto(null);
		Assert.True(Play.Until(() => GameObject.Find("Story") != null, 5f));
		// The logged share must be stage 1's text followed by a space and a bracket, and no dialog
		// line may appear.
		string log = Play.CaptureLog(() => { Play.Click("Story", "OnClickShareButton"); Play.Run(0.1f); });
		Assert.Contains("Share: " + StageData.MasterByID(1).shareText + " [", log);
		Assert.DoesNotContain("Dialog:", log);
	}

	[Fact]
	public void ShopShowsPricesAndUnpaidBuysAndRestoreGrantNothing()
	{
		Play.LaunchAtStage(2);
		// Btn1 is clicked twice, yet only one PurchaseWindow may exist under the UI root.
		Play.Click("BottomButtonController", "OnClickBtn1", 1);
		Play.Click("BottomButtonController", "OnClickBtn1", 1);
		Assert.Single(Main.instance.uiroot.GetComponentsInChildren<PurchaseWindow>());
		Assert.NotNull(GameObject.Find("purchaseExpButton"));
		// Price labels item1 to item5, read in order.
		Assert.Equal(new[] { "¥360", "¥120", "¥360", "¥600", "¥1200" }, new[] { 1, 2, 3, 4, 5 }.Select(i => GameObject.Find("item" + i + "PriceText").GetComponent<Text>().text));
		// Without an approval every buy and the confirmed restore leave doubleExp false and items
		// at 0.
		for (int i = 1; i <= 5; i++) Play.Click("PurchaseWindow(Clone)", "OnClickPurchaseButton" + i);
		Play.Click("PurchaseWindow(Clone)", "OnClickRestore");
		Play.Click("NormalDialogWindow(Clone)", "OnClickYes");
		Assert.False(Data.doubleExp);
		Assert.Equal(0, Data.itemNum);
		// onClickDestroy closes the window, and Btn1 can open it again.
		Play.Click("PurchaseWindow(Clone)", "onClickDestroy");
		Assert.Null(Shop());
		Play.Click("BottomButtonController", "OnClickBtn1", 1);
		Assert.NotNull(Shop());
	}

	[Fact]
	public void ApprovedPurchasesGrantDoubleExpOrTheirPackAndDoubleExpOrAClearHidesTheButtons()
	{
		Play.LaunchAtStage(2);
		Play.Click("BottomButtonController", "OnClickBtn1", 1);
		// An approval covers one purchase only: the second pack-4 click is not approved, so items
		// go from 0 to 5 from a single pack.
		Store.ApproveNextPurchase();
		Play.Click("PurchaseWindow(Clone)", "OnClickPurchaseButton4");
		Play.Click("PurchaseWindow(Clone)", "OnClickPurchaseButton4");
		Assert.Equal(5, Data.itemNum);
		Store.ApproveNextPurchase();
		Play.Click("PurchaseWindow(Clone)", "OnClickPurchaseButton1");
		// Pack 1 turns on doubleExp and shows Main's double indicator.
		Assert.True(Data.doubleExp);
		Assert.True(Main.instance.doubleInfoObj.activeSelf);
		Play.Click("PurchaseWindow(Clone)", "onClickDestroy");
		Play.Click("BottomButtonController", "OnClickBtn1", 1);
		// Once doubleExp is owned, the reopened shop hides the exp and restore buttons.
		Assert.Null(GameObject.Find("purchaseExpButton"));
		Assert.Null(GameObject.Find("restoreButton"));
		// A fresh launch with clearCount 1 and no doubleExp also hides the exp button while the
		// other items stay listed.
		Play.LaunchAtStage(2, d => d.clearCount = 1);
		Play.Click("BottomButtonController", "OnClickBtn1", 1);
		Assert.Null(GameObject.Find("purchaseExpButton"));
		Assert.NotNull(GameObject.Find("item2PriceText"));
	}
}
