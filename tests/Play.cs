using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Drives the game as the host does: the host's scenes, fresh save and backup folders, frames of
/// 1/30 s (without the host's real-time sleep), taps and button presses.
/// </summary>
public static class Play
{
	public const float Frame = 1f / 30f;

	/// <summary>A new install: empty save and backup folders, the host's scenes, nothing loaded.</summary>
	public static void NewInstall()
	{
		string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dir, "save"));
		Environment.SetEnvironmentVariable("PARSE_STORE", Path.Combine(dir, "parse"));
		Restart();
	}

	/// <summary>The app starting again in a new process over the same folders: the host's scenes, nothing loaded, the save not yet read.</summary>
	public static void Restart()
	{
		Engine.Reset();
		UserData.instance.data = new UserData().data;
		Scenes.Register();
	}

	/// <summary>Launches from Splash with a save made by setup (after ResetData), and plays until Main's intro or story runs.</summary>
	public static void LaunchInto(Action<UserData.StoredData> setup)
	{
		NewInstall();
		if (setup != null)
		{
			UserData.ResetData();
			setup(UserData.instance.data);
			UserData.Save();
		}
		Engine.LoadScene("Splash");
		Assert(Until(() => Engine.CurrentScene == "Main" && Main.instance != null, 15f), "Main loaded");
	}

	/// <summary>A save at the start of a later stage's play scene, as the debug panel's JumpStage makes it.</summary>
	public static void LaunchAtStage(int stage, Action<UserData.StoredData> more = null)
	{
		LaunchInto(d =>
		{
			d.stage = stage;
			d.scene = 2;
			d.tutoProgress = 999;
			TextManageData.LoadMasters();
			d.textManageProgress = TextManageData.GetByStageAndScene(stage, 2)[0].id;
			d.storyComplete = true;
			d.stageInitFlg = true;
			more?.Invoke(d);
		});
	}

	public static void Run(float seconds)
	{
		for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Frame)); i++) Engine.Step(Frame);
	}

	/// <summary>Plays frames until cond holds or maxSeconds pass; true when it held.</summary>
	public static bool Until(Func<bool> cond, float maxSeconds)
	{
		for (float t = 0; t <= maxSeconds; t += Frame)
		{
			if (cond()) return true;
			Engine.Step(Frame);
		}
		return cond();
	}

	/// <summary>A touch on the object's position, then one frame.</summary>
	public static void Tap(GameObject target)
	{
		Engine.Tap(Camera.main.WorldToScreenPoint(target.transform.position));
		Engine.Step(Frame);
	}

	/// <summary>A button press: SendMessage to the active object of that name, then one frame.</summary>
	public static void Click(string name, string method, object arg = null)
	{
		GameObject obj = GameObject.Find(name);
		Assert(obj != null, "no object " + name);
		if (arg == null) obj.SendMessage(method); else obj.SendMessage(method, arg);
		Engine.Step(Frame);
	}

	/// <summary>What the game logs while act runs.</summary>
	public static string CaptureLog(Action act)
	{
		TextWriter old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { act(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	static void Assert(bool ok, string what)
	{
		if (!ok) throw new Exception("not reached: " + what);
	}
}
