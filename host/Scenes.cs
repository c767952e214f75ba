// The host's scenes: what the engine's scene files would hold, built in code. Each builder makes
// the objects with the components and names that the scripts find or bind; the engine then binds
// the public fields by name over the scene and runs the Awakes.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>Registers Splash, Main and Title with the engine.</summary>
	public static void Register()
	{
		Engine.RegisterScene("Splash", BuildSplash);
		Engine.RegisterScene("Main", BuildMain);
		Engine.RegisterScene("Title", BuildTitle);
	}

	/// <summary>A new object named name under parent (or at the root) with the given components.</summary>
	public static GameObject Obj(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static void BuildSplash()
	{
		GameObject canvas = Obj("SplashCanvas", null, typeof(Canvas));
		Obj("splashImage", canvas, typeof(Image));
		Obj("InitGame", null, typeof(InitGame)).GetComponent<InitGame>().splashImage = canvas;
		Obj("Parse", null, typeof(ParseController));
		Obj("AdsController", null, typeof(AdsController));
		Obj("AdStirIntegration", null, typeof(AdStirIntegration));
		Obj("PurchaseController", null, typeof(PurchaseController));
		Obj("LocalNotificationManager", null, typeof(LocalNotificationManager));
	}

	static void BuildMain()
	{
		GameObject cam = Obj("Main Camera", null, typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);

		GameObject ui = Obj("uiroot", null, typeof(Canvas));
		Obj("UIBG", ui, typeof(Image));
		Obj("currentExpObj", ui, typeof(Text));
		Obj("maxExpObj", ui, typeof(Text));
		Obj("LevelMeter", ui, typeof(Image));
		Obj("expMeterObj", ui, typeof(Image));
		Obj("doubleInfoObj", ui, typeof(Image));
		Obj("StageTitle", ui, typeof(Text));
		Obj("ItemNumText", ui, typeof(Text));
		Obj("StoryBadge", ui, typeof(Image));
		Obj("frontFadeMain", ui, typeof(Image), typeof(FadeUIImage));

		Obj("BGImage", null, typeof(SpriteRenderer));
		Obj("TopImage", null, typeof(SpriteRenderer));
		GameObject player = Obj("mainPlayer", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(PlayerAction));
		GameObject serifCanvas = Obj("serifCanvas", player, typeof(Canvas));
		GameObject serif = Obj("serifObj", serifCanvas, typeof(Image));
		Obj("serifText", serif, typeof(Text));
		serif.SetActive(false);
		Obj("friend", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(FriendAction));

		Obj("Main", null, typeof(Main));
		Obj("AssetBundleController", null, typeof(AssetBundleController));
		Obj("BGMManager", null, typeof(AudioSource), typeof(BGMManager));
		Obj("TutorialController", null, typeof(TutorialController));
		Obj("Screenshot", null, typeof(Screenshot));
		Obj("BottomButtonController", null, typeof(BottomButtonController));
		GameObject debug = Obj("DebugWindow", null, typeof(DebugWindow));
		GameObject debugCanvas = Obj("DebugCanvas", debug, typeof(Canvas));
		Obj("menuObj", debugCanvas, typeof(Image)).SetActive(false);
		Obj("StageLabel", debugCanvas, typeof(Text));
	}

	static void BuildTitle()
	{
		GameObject canvas = Obj("TitleCanvas", null, typeof(Canvas));
		Obj("TitleImage", canvas, typeof(Image));
		Obj("TitleController", null, typeof(TitleController));
	}
}
