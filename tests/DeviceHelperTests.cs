/*
 * Checks platform-dependent helpers against a scripted device. SetDevice writes the platform and
 * the manufacturer into the fake Android device table and clears DeviceHelper's cached flag;
 * RestoreDevice puts Android back with an empty table. The PR banner test serves files from a temp
 * folder through WWW_ROOT, and the notification test reads the log across pause, resume and quit.
 * The rest cover the app-string sheet, Android calls, sound and destruction by tag. Tests that
 * change the device restore it in finally, since those settings are static and shared with later
 * tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DeviceHelperTests
{
	/// <summary>The device as Android reports it, with DeviceHelper asking again.</summary>
	static void SetDevice(RuntimePlatform platform, string manufacturer)
	{
		Application.platform = platform;
		AndroidJavaObject.Device["MANUFACTURER"] = manufacturer;
		DeviceHelper._init = false;
	}

	static void RestoreDevice()
	{
		Application.platform = RuntimePlatform.Android;
		AndroidJavaObject.Device.Clear();
		DeviceHelper._init = false;
	}

	[Fact]
	public void PRBannerShowsAfterBothDownloadsAndATapOpensTheLink()
	{
		Engine.Reset();
		// A fresh folder per run keeps files from earlier runs out; it is removed in finally.
		string root = Path.Combine(Path.GetTempPath(), "prtest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(root, "pr.example.invalid"));
		File.WriteAllBytes(Path.Combine(root, "pr.example.invalid", "banner.png"), new byte[] { 137, 80, 78, 71 });
		string data = Path.Combine(root, "pr.example.invalid", "link.txt");
		GUITexture banner = null, back = null;
		// The scene is built anew on each LoadScene, with the banner and its backing hidden until
		// LoadPR shows them.
		Engine.RegisterScene("PR", () =>
		{
			banner = new GameObject("banner").AddComponent<GUITexture>();
			banner.transform.position = new Vector3(0.5f, 0.5f, 0f);
			banner.transform.localScale = new Vector3(1f, 0.2f, 1f);
			banner.gameObject.AddComponent<PRTexture>();
			back = new GameObject("blackback").AddComponent<GUITexture>();
			banner.enabled = back.enabled = false;
			LoadPR pr = new GameObject("LoadPR").AddComponent<LoadPR>();
			pr.target = banner;
			pr.blackback = back;
			pr.DataURL = "http://pr.example.invalid/link.txt";
			pr.ImageURL = "http://pr.example.invalid/banner.png";
		});
		// The files sit under root as host folder then file name, matching the two URLs that
		// LoadPR is given.
		Environment.SetEnvironmentVariable("WWW_ROOT", root);
		try
		{
			// With only an iPhone entry there is no Android link, and the banner stays hidden.
			File.WriteAllText(data, "IPhonePlayer{http://example.invalid/pr/ios}");
			Engine.LoadScene("PR");
			Engine.Step(Play.Frame);
			Assert.False(banner.enabled || back.enabled);

			File.WriteAllText(data, "IPhonePlayer{http://example.invalid/pr/ios}\r\nAndroid{http://example.invalid/pr/android}");
			Engine.LoadScene("PR");
			Engine.Step(Play.Frame);
			Assert.True(banner.enabled && back.enabled);
			Assert.Equal("banner.png", banner.texture.name);
			string log = Play.CaptureLog(() =>
			{
				// Only one of the two taps lands on the banner, so the log must hold a single
				// OpenURL with the Android link.
				Engine.Tap(new Vector2(320, 100));
				Engine.Step(Play.Frame);
				Engine.Tap(new Vector2(320, 568));
				Engine.Step(Play.Frame);
			});
			Assert.Equal(new[] { "OpenURL http://example.invalid/pr/android" }, log.Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.Trim()));
		}
		finally
		{
			Environment.SetEnvironmentVariable("WWW_ROOT", null);
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void NotificationsAreClearedOnResumeAndRescheduledOnPauseAndQuit()
	{
		Play.LaunchAtStage(2);
		Assert.NotNull(GameObject.Find("LocalNotificationManager"));
		string paused = Play.CaptureLog(() => Engine.Pause(true));
		string resumed = Play.CaptureLog(() => Engine.Pause(false));
		string quit = Play.CaptureLog(() => Engine.Quit());
		// Pause and quit schedule this notice after the reset; resume only resets.
		const string notice = "SendNotice Test Message, 5, facilitylove";
		Assert.Contains("Reset Notification", paused);
		Assert.Contains(notice, paused);
		Assert.Contains("Reset Notification", resumed);
		Assert.DoesNotContain(notice, resumed);
		Assert.Contains("Reset Notification", quit);
		Assert.Contains(notice, quit);
	}

	[Fact]
	public void AppStringsComeFromTheSheetWithThePlatformsUrls()
	{
		// Clearing the flag and the cached table makes the sheet load again on the next property
		// read.
		AppStringHelper._init = false;
		AppStringHelper.LoadedData = null;
		try
		{
			Assert.Equal("Placeholder App", AppStringHelper.AppName);
			Assert.Equal("http://example.invalid/app", AppStringHelper.AppSiteURL);
			Assert.Equal("http://example.invalid/twitter", AppStringHelper.TwitterURL);
			Assert.Equal("http://example.invalid/facebook", AppStringHelper.FacebookURL);
			// The review, recommend and company links follow the device: Amazon on Android gives
			// the kindle link, any other Android maker the android one, and iPhone the ios one
			// whatever the maker.
			foreach (var (platform, maker, kind) in new[] { (RuntimePlatform.Android, "samsung", "android"), (RuntimePlatform.Android, "Amazon", "kindle"), (RuntimePlatform.IPhonePlayer, "Amazon", "ios") })
			{
				SetDevice(platform, maker);
				Assert.Equal("http://example.invalid/review/" + kind, AppStringHelper.ReviewURL);
				Assert.Equal("http://example.invalid/recommend/" + kind, AppStringHelper.RecommendURL);
				Assert.Equal("http://example.invalid/company/" + kind, AppStringHelper.CompanyURL);
			}
			// A key missing from the loaded table reads as an empty string rather than failing.
			AppStringHelper.LoadedData.Remove("AppName");
			Assert.Equal(string.Empty, AppStringHelper.AppName);
		}
		finally { RestoreDevice(); AppStringHelper._init = false; AppStringHelper.LoadedData = null; }
	}

	[Fact]
	public void AndroidHelpersAskTheDevice()
	{
		try
		{
			SetDevice(RuntimePlatform.Android, "Amazon");
			Assert.True(DeviceHelper.IsKindle);
			Assert.Equal("Kindle", DeviceHelper.PlatformString);
			// The maker match is case-sensitive: lowercase amazon counts as plain Android.
			SetDevice(RuntimePlatform.Android, "amazon");
			Assert.Equal("Android", DeviceHelper.PlatformString);
			SetDevice(RuntimePlatform.IPhonePlayer, "Amazon");
			Assert.Equal("IPhonePlayer", DeviceHelper.PlatformString);

			AndroidJavaObject.Device["versionName"] = "1.4.2";
			Assert.Equal("1.4.2", new AndroidVersionCheck().GetAppVersionName_Android());

			var activity = new AndroidJavaObject("android.app.Activity");
			object[] shown = null;
			AndroidJavaObject.Device["currentActivity"] = activity;
			// The device table maps the Java method name to a handler that keeps the arguments
			// passed to it.
			AndroidJavaObject.Device["showInterstitialV2"] = (Action<object[]>)(args => shown = args);
			GoodAdHelper.LoadShowGoodAd();
			Assert.Same(activity, shown.Single());
		}
		finally { RestoreDevice(); }
	}

	[Fact]
	public void SoundEffectPlaysAtTheCameraAndDestroyByTagTakesOnlyTaggedObjects()
	{
		Engine.Reset();
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(1f, 2f, -10f);
		// The sound is placed at the tagged main camera's position, here (1, 2, -10).
		Assert.Contains("Play se_Item at (1.0, 2.0, -10.0)", Play.CaptureLog(() => SoundEffect.Play("se_Item")));

		GameObject a = new GameObject("a"), b = new GameObject("b"), other = new GameObject("c");
		a.tag = b.tag = "enemy";
		GameObjectHelper.DestroyByTag("enemy");
		// Destruction takes effect after the frame step, and destroyed objects then compare equal
		// to null through Unity's overloaded ==.
		Engine.Step(Play.Frame);
		Assert.True(a == null && b == null);
		Assert.True(other != null);
	}
}
