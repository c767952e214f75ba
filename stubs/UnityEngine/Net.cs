// Stand-in for the Unity engine (UnityEngine): WWW and AssetBundle, served from local files; no network is used.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		/// <summary>Frees the bundle: the object is destroyed.</summary>
		public void Unload(bool unloadAllLoadedObjects) => DestroyImmediate(this);
	}

	/// <summary>
	/// A download: the URL's host and path (query dropped) name a file under the WWW root, the folder
	/// in env WWW_ROOT, else www beside the running assembly. Read at once; done from the next frame.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly int frame;
		readonly string file;
		public byte[] bytes { get; }
		/// <summary>null, or "404 Not Found" when there is no such file.</summary>
		public string error { get; }

		public WWW(string url)
		{
			frame = Engine.frameCount;
			string root = Environment.GetEnvironmentVariable("WWW_ROOT") ?? Path.Combine(AppContext.BaseDirectory, "www");
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) file = Path.Combine(root, uri.Host + Uri.UnescapeDataString(uri.AbsolutePath));
			if (File.Exists(file)) bytes = File.ReadAllBytes(file);
			else { bytes = new byte[0]; error = "404 Not Found"; }
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		public bool isDone => Engine.frameCount > frame;
		public override bool keepWaiting => !isDone;
		public string text => Encoding.UTF8.GetString(bytes);

		/// <summary>The downloaded image (nothing is drawn here, so only its name).</summary>
		public Texture2D texture => new Texture2D { name = Path.GetFileName(file) };

		AssetBundle bundle;
		public AssetBundle assetBundle => error != null ? null : bundle ??= new AssetBundle { name = Path.GetFileName(file) };

		public void Dispose() { }
	}
}
