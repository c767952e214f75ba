/*
 * Exercises small MonoBehaviours one at a time on the Engine test harness. Each test builds bare
 * GameObjects with Place, advances simulated time with Engine.Step, and checks cameras, sort
 * orders, timers, scene loads, sounds and fades. The constructor resets the engine, and xUnit
 * makes a new instance for every test, so each starts from an empty scene. Time-based checks
 * depend on step sizes: a component that acts at a threshold is often seen acting only on the step
 * after the threshold is reached. The tests that change Screen resolution or UserData's
 * endSceneFlg put them back themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneBehaviourTests
{
	public SceneBehaviourTests() => Engine.Reset();

	/// <summary>
	/// New GameObject with a single component; the default name obj is what the DestroyByTime test
	/// searches Engine.AllObjects for.
	/// </summary>
	static T Place<T>(string name = "obj") where T : Component => new GameObject(name).AddComponent<T>();

	/// <summary>
	/// n steps of dt each, e.g. 15 of 0.05 advance 0.75 s.
	/// </summary>
	static void Steps(int n, float dt)
	{
		for (int i = 0; i < n; i++) Engine.Step(dt);
	}

	[Fact]
	public void CameraLetterboxFitsTheViewport()
	{
		// Screen 640x1136 (aspect 0.5634): 2:3 needs bars top and bottom, 1:2 at the sides.
		Camera a = Place<Camera>();
		var la = a.gameObject.AddComponent<CameraLetterbox>();
		// RunAtOnce makes a apply the letterbox once and lose its component, which the null
		// GetComponent check confirms.
		la.aspect = new Vector2(2, 3); la.RunAtOnce = true;
		Camera b = Place<Camera>();
		var lb = b.gameObject.AddComponent<CameraLetterbox>();
		// The offset adds 0.01 to x and 0.02 to y and takes 0.1 from width and 0.2 from height:
		// the 0.5/0.5634 = 0.8875 width becomes 0.7875, x = (1 - 0.8875)/2 + 0.01 = 0.06625,
		// height 0.8, y 0.02.
		lb.aspect = new Vector2(1, 2); lb.offset = new Rect(0.01f, 0.02f, 0.1f, 0.2f);
		Engine.Step(0.1f);
		Assert.Equal(1f, a.rect.width, 5);
		// a gets 0.5634/0.6667 = 0.84507 of the height, centred with y = (1 - 0.84507)/2 =
		// 0.07746.
		Assert.Equal(0.84507f, a.rect.height, 5);
		Assert.Equal(0.07746f, a.rect.y, 5);
		Assert.Null(a.GetComponent<CameraLetterbox>());
		Assert.Equal(0.7875f, b.rect.width, 5);
		Assert.Equal(0.8f, b.rect.height, 5);
		Assert.Equal(0.06625f, b.rect.x, 5);
		Assert.Equal(0.02f, b.rect.y, 5);
		// b keeps running, so overwriting its rect is undone on the next step.
		b.rect = new Rect(0, 0, 1, 1);
		Engine.Step(0.1f);
		Assert.Equal(0.7875f, b.rect.width, 5);
	}

	[Fact]
	public void ApplicationInitiaterFixesTheHeightKeepingTheAspect()
	{
		// 568 is the target height; the 640x1136 screen keeps its aspect, so width = 640 * 568 /
		// 1136 = 320.
		Place<ApplicationInitiater>().scale = 568;
		// Screen is shared by all tests, so the resolution is put back in finally even when an
		// assert fails.
		try
		{
			Engine.Step(0.1f);
			Assert.Equal(320, Screen.width);
			Assert.Equal(568, Screen.height);
			Assert.True(Screen.fullScreen);
		}
		finally { Screen.SetResolution(640, 1136, false); }
	}

	[Fact]
	public void ZOrder2DPutsLowerSpritesInFront()
	{
		// The expected orders match 1000 - 100 * (y + offset): y 2 gives 800, y -1 gives 1100, and
		// y 0.055 with offset 0.5 gives 944.5, asserted as 945.
		var z = Place<ZOrder2D>();
		var r = z.gameObject.AddComponent<SpriteRenderer>();
		z.transform.position = new Vector3(0, 2, 0);
		Engine.Step(0.1f);
		Assert.Equal(800, r.sortingOrder);
		z.transform.position = new Vector3(0, -1, 0);
		Engine.Step(0.1f);
		Assert.Equal(1100, r.sortingOrder);
		z.offset = 0.5f;
		z.transform.position = new Vector3(0, 0.055f, 0);
		Engine.Step(0.1f);
		Assert.Equal(945, r.sortingOrder);
	}

	[Fact]
	public void ActiveByTimerShowsTheTargetThenGoes()
	{
		var target = new GameObject("target");
		var t = Place<ActiveByTimer>();
		// The target starts active like any new GameObject yet is hidden at 0.5 s; it shows at 1
		// s, and at 2 s the timer object itself is destroyed while the target stays shown.
		t.StartAt = 1f; t.EndAt = 2f; t.target = target;
		Engine.Step(0.5f);
		Assert.False(target.activeSelf);
		Engine.Step(0.5f);
		Assert.True(target.activeSelf);
		Engine.Step(0.5f);
		// These checks use Unity's overloaded equality, which reports a destroyed object as null.
		Assert.True(t != null);
		Engine.Step(0.5f);
		Assert.True(t == null);
		Assert.True(target.activeSelf);
		// EndAt before StartAt: the object lasts until the target has shown.
		var late = Place<ActiveByTimer>();
		// Times count from this component's own start: Time.time is already 2 here, yet the target
		// is hidden for the first 0.5 s.
		late.StartAt = 1f; late.EndAt = 0.5f; late.target = target;
		Engine.Step(0.5f);
		Assert.False(target.activeSelf);
		Assert.True(late != null);
		Engine.Step(0.5f);
		Assert.True(target.activeSelf);
		Assert.True(late == null);
	}

	[Fact]
	public void ClickToDestroyDestroysTheTargetOnClickOrTap()
	{
		var cam = Place<Camera>("Main Camera");
		// Tagged MainCamera, the tag Unity's Camera.main resolves, and set back at z -10 so points
		// at z 0 lie in its view.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		// a has no collider, so only the OnClick message reaches it; b gets a BoxCollider2D so a
		// screen tap at its position can hit it.
		var a = Place<ClickToDestroy>("a");
		a.target = new GameObject("ta");
		var b = Place<ClickToDestroy>("b");
		b.target = new GameObject("tb");
		b.transform.position = new Vector3(2, 0, 0);
		b.gameObject.AddComponent<BoxCollider2D>();
		Engine.Step(0.1f);
		a.SendMessage("OnClick");
		Engine.Step(0.1f);
		Assert.True(a.target == null);
		Assert.True(b.target != null);
		// The world point of b is converted to screen space through the same camera so the tap
		// lands on b's collider.
		Engine.Tap(cam.WorldToScreenPoint(new Vector3(2, 0, 0)));
		Engine.Step(0.1f);
		Assert.True(b.target == null);
	}

	[Fact]
	public void DestroyByTimeDestroysItsObjectAfterTheTime()
	{
		// With time 1 the object survives the steps ending at 0.5 and 1.0 and is gone after the
		// step ending at 1.5.
		var d = Place<DestroyByTime>();
		d.time = 1f;
		Steps(2, 0.5f);
		Assert.True(d.gameObject != null);
		Engine.Step(0.5f);
		Assert.True(d == null);
		Assert.DoesNotContain(Engine.AllObjects, g => g.name == "obj");
	}

	[Fact]
	public void LoadSceneLoadsItsTargetByClickOnlyWhenAllowedAndByTimer()
	{
		// Each registered builder runs whenever its scene is loaded, so titleLoader exists again
		// after returning to Title.
		Engine.RegisterScene("Title", () =>
		{
			var l = Place<LoadScene>("titleLoader");
			l.Target = "Main"; l.OnClickLoad = true; l.AllowTime = 1f;
		});
		Engine.RegisterScene("Main", () =>
		{
			var l = Place<LoadScene>("mainLoader");
			l.Target = "Title"; l.OnTimeLoad = true; l.LoadTime = 1f;
		});
		Engine.LoadScene("Title");
		// A click at 0.5 s comes before AllowTime 1 and is ignored; the click at 1.5 s switches to
		// Main at once, without waiting for a step.
		Engine.Step(0.5f);
		GameObject.Find("titleLoader").SendMessage("OnClick");
		Engine.Step(0.5f);
		Assert.Equal("Title", Engine.CurrentScene);
		Engine.Step(0.5f);
		GameObject.Find("titleLoader").SendMessage("OnClick");
		Assert.Equal("Main", Engine.CurrentScene);
		Assert.Null(GameObject.Find("titleLoader"));
		// Main's LoadTime 1 has not fired after 1.0 s; the step ending at 1.5 s switches back to
		// Title.
		Steps(2, 0.5f);
		Assert.Equal("Main", Engine.CurrentScene);
		Engine.Step(0.5f);
		Assert.Equal("Title", Engine.CurrentScene);
		Assert.NotNull(GameObject.Find("titleLoader"));
	}

	[Fact]
	public void PursuitControllerBlinksTheTarget()
	{
		var p = Place<PursuitController>();
		p.targetObj = new GameObject("targetObj");
		// The target starts hidden so the first step can be seen showing it.
		p.targetObj.SetActive(false);
		var seen = new List<bool>();
		for (int i = 0; i < 7; i++) { Engine.Step(0.25f); seen.Add(p.targetObj.activeSelf); }
		// Shown 0.5 s, hidden 0.5 s plus one frame.
		Assert.Equal(new[] { true, true, false, false, false, true, true }, seen);
	}

	[Fact]
	public void OnClickSoundPlaysAtMostOncePerTwoSeconds()
	{
		// Clicks at 0.5, 0.5, 1.5 and 2.5 s: only the first and the one 2 s after it are logged,
		// giving 2.
		var s = Place<OnClickSound>();
		s.clip = Resources.Load<AudioClip>("se_button");
		string log = Play.CaptureLog(() =>
		{
			Engine.Step(0.5f);
			s.SendMessage("OnClick");
			s.SendMessage("OnClick");
			Engine.Step(1f);
			s.SendMessage("OnClick");
			Engine.Step(1f);
			s.SendMessage("OnClick");
		});
		// Counts only log lines that start with this clip's play message.
		Assert.Equal(2, log.Split('\n').Count(l => l.StartsWith("Play se_button at")));
	}

	[Fact]
	public void EndingDebugAppliesTheSliderToTimeScaleAndPitch()
	{
		var audio = Place<AudioSource>();
		// Pitch 0.5 and timeScale 3 start away from 1 so one step setting both to 1 is visible;
		// timeScale is global and stays at 1 afterwards.
		audio.pitch = 0.5f;
		audio.gameObject.AddComponent<EndingDebug>();
		Time.timeScale = 3f;
		Engine.Step(0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, audio.pitch);
	}

	[Fact]
	public void StageLastImageControllerCloseMarksTheEndAndReports()
	{
		// endSceneFlg lives on the shared UserData singleton, so it is cleared before and again
		// after the test.
		UserData.instance.data.endSceneFlg = false;
		var c = Place<StageLastImageController>();
		bool? got = null, flagSeen = null;
		// The handler records the flag at call time, showing endSceneFlg is already set when
		// onComplete fires with true.
		c.onComplete += last => { got = last; flagSeen = UserData.instance.data.endSceneFlg; };
		Engine.Step(0.1f);
		c.OnClickClose();
		Engine.Step(0.1f);
		Assert.True(got);
		Assert.True(flagSeen);
		// Closing also destroys the controller by the next step.
		Assert.True(c == null);
		UserData.instance.data.endSceneFlg = false;
	}

	[Fact]
	public void ActiveBySpanShowsTheTargetOnlyInsideTheSpans()
	{
		var target = new GameObject("target");
		var a = Place<ActiveBySpan>();
		a.target = target;
		// Spans are (start, end) in seconds, inclusive at both ends, so the target is still shown
		// at 2.0 and 3.5; 16 steps of 0.25 check every quarter second up to 4.0.
		a.list = new[] { new Vector2(1f, 2f), new Vector2(3f, 3.5f) };
		for (int i = 1; i <= 16; i++)
		{
			Engine.Step(0.25f);
			float t = Time.time;
			// Quarter-second times are exact in float, so the boundary comparisons are not
			// disturbed by rounding.
			Assert.Equal((t >= 1f && t <= 2f) || (t >= 3f && t <= 3.5f), target.activeSelf);
		}
	}

	[Fact]
	public void FadesReachTheirTargetAlphaAfterTheirDuration()
	{
		var image = Place<Image>("image").gameObject.AddComponent<FadeUIImage>();
		var group = Place<CanvasGroup>("group").gameObject.AddComponent<FadeCanvasGroup>();
		var sprite = Place<SpriteRenderer>("sprite").gameObject.AddComponent<FadeSpriteRenderer>();
		image.GetComponent<Image>().color = Color.black;
		// Fade(from, to, duration): the image goes 0 to 1 over 1 s, the group 1 to 0 over 1 s, the
		// sprite 1 to 0.25 over 2 s.
		image.Fade(0f, 1f, 1f);
		group.Fade(1f, 0f, 1f);
		sprite.Fade(1f, 0.25f, 2f);
		// At 0.75 s a linear fade would give 0.75 and 0.25, which the ranges bracket; red staying
		// 0 shows only alpha changes.
		Steps(15, 0.05f);
		Assert.InRange(image.GetComponent<Image>().color.a, 0.6f, 0.9f);
		Assert.Equal(0f, image.GetComponent<Image>().color.r);
		Assert.InRange(group.GetComponent<CanvasGroup>().alpha, 0.1f, 0.4f);
		// 45 steps in all, 2.25 s, passes every duration, so each alpha must sit at its end value.
		Steps(30, 0.05f);
		Assert.Equal(1f, image.GetComponent<Image>().color.a, 3);
		Assert.Equal(0f, group.GetComponent<CanvasGroup>().alpha, 3);
		Assert.Equal(0.25f, sprite.GetComponent<SpriteRenderer>().color.a, 3);
	}
}
