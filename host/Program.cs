// The start: registers the scenes, loads Splash and plays in real time at 30 frames a second,
// passing the user's commands from standard input (one a line; end of input quits the app).
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const float Frame = 1f / 30f;

	public static void Main(string[] args)
	{
		Scenes.Register();
		Engine.LoadScene("Splash");
		Play(0.1f);
		string line;
		while ((line = Console.ReadLine()) != null && !Engine.HasQuit)
		{
			Run(line.Trim());
		}
		Engine.Quit();
	}

	/// <summary>Plays frames in real time for the given seconds.</summary>
	static void Play(float seconds)
	{
		for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Frame)) && !Engine.HasQuit; i++)
		{
			Engine.Step(Frame);
			Thread.Sleep((int)(Frame * 1000));
		}
	}

	public static void Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		Console.WriteLine("> " + line);
		switch (w[0])
		{
			case "wait":
				Play(float.Parse(w[1], CultureInfo.InvariantCulture));
				return;
			case "tap":
				Vector3 world;
				if (w.Length >= 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
				{
					world = new Vector3(x, float.Parse(w[2], CultureInfo.InvariantCulture), 0f);
				}
				else
				{
					GameObject target = GameObject.Find(w[1]) ?? GameObject.FindGameObjectsWithTag(w[1]).FirstOrDefault();
					if (target == null) { Console.WriteLine("no object " + w[1]); return; }
					world = target.transform.position;
				}
				if (Camera.main == null) { Console.WriteLine("no camera"); return; }
				Engine.Tap(Camera.main.WorldToScreenPoint(world));
				Play(Frame);
				return;
			case "click":
				GameObject obj = GameObject.Find(w[1]);
				if (obj == null) { Console.WriteLine("no object " + w[1]); return; }
				if (w.Length < 4) obj.SendMessage(w[2]);
				else if (int.TryParse(w[3], out int n)) obj.SendMessage(w[2], n);
				else obj.SendMessage(w[2], w[3]);
				Play(Frame);
				return;
			case "pause":
				Engine.Pause(true);
				return;
			case "resume":
				Engine.Pause(false);
				Play(Frame);
				return;
			case "scene":
				Application.LoadLevel(w[1]);
				Play(Frame);
				return;
			case "screen":
				Console.WriteLine(Screen());
				return;
			default:
				Console.WriteLine("unknown command " + w[0]);
				return;
		}
	}

	/// <summary>Each active Text's object name and text, each active Image's sprite, and each active object tagged window.</summary>
	public static string Screen()
	{
		var lines = Engine.AllObjects.Where(o => o.activeInHierarchy).SelectMany(o =>
			o.GetComponents<Text>().Select(t => "text " + o.name + ": " + t.text)
			.Concat(o.GetComponents<Image>().Where(i => i.sprite != null).Select(i => "image " + o.name + ": " + i.sprite.name))
			.Concat(o.tag == "window" ? new[] { "window " + o.name } : new string[0]));
		return "[screen]\n" + string.Join("\n", lines);
	}
}
