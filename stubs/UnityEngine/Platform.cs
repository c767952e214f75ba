// Stand-in for the Unity engine (UnityEngine): Application, RuntimePlatform, SystemInfo, Caching, and the Android Java bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		/// <summary>The device's platform: Android; tests may set another.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The folder in env PERSISTENT_DATA_PATH, else save/ under the current folder; created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string loadedLevelName => Engine.CurrentScene;
		public static void LoadLevel(string name) => Engine.LoadScene(name);
		/// <summary>The device's browser would open the URL.</summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void Quit() => Engine.Quit();

		/// <summary>Writes the screen as a PNG (blank: nothing is drawn here) to filename, relative to persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename)
		{
			int w = Screen.width, h = Screen.height;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 2, 0, 0, 0 });
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), png.ToArray());
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			crc = ~crc;
			Write32(s, (uint)data.Length); s.Write(body); Write32(s, crc);
		}

		static void Write32(Stream s, uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
	}

	public static class SystemInfo
	{
		/// <summary>This machine's id: /etc/machine-id, else the machine name.</summary>
		public static string deviceUniqueIdentifier =>
			File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
	}

	public static class Caching
	{
		/// <summary>Nothing is cached here, so there is nothing to delete.</summary>
		public static bool CleanCache() => true;
	}

	/// <summary>
	/// The device's Java side: Get/GetStatic/Call answer from Device by member name. An
	/// unset object result is a new object, an unset value result its default; a void CallStatic runs the
	/// Action&lt;object[]&gt; set for it, else it is logged.
	/// </summary>
	public class AndroidJavaObject
	{
		public static Dictionary<string, object> Device = new Dictionary<string, object>();
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T Get<T>(string fieldName) => Answer<T>(fieldName);
		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);
		public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName);
		public void CallStatic(string methodName, params object[] args) => Run(methodName, args);

		static T Answer<T>(string name)
		{
			if (Device.TryGetValue(name, out object value)) return (T)value;
			if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(name);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
			return default(T);
		}

		void Run(string name, object[] args)
		{
			if (Device.TryGetValue(name, out object value) && value is Action<object[]> action) action(args);
			else Debug.Log("AndroidJava " + className + "." + name + "(" + string.Join(", ", args) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
