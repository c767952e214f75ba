// Stand-in for the Unity engine (UnityEngine): Resources.Load of TextAssets, prefabs (JSON) and placeholder art, from Resources/ beside the running assembly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(byte[] bytes) { this.bytes = bytes; }
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		// Art and sound are missing: these load as a blank object of that name.
		static readonly string[] placeholders = { "Sprite", "AudioClip", "Material", "Texture", "Texture2D" };

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
				return Cached("prefab:" + path, () => LoadPrefab(file + ".prefab", name));
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".json", ".txt" })
					if (File.Exists(file + ext)) return Cached("text:" + path, () => new TextAsset(File.ReadAllBytes(file + ext)) { name = name });
			// A sprite, sound, material or texture with no file loads as a blank object with the
			// path's name in this stub, unlike Unity, which returns null when nothing is at the
			// path.
			if (placeholders.Contains(type.Name) && type.Namespace == "UnityEngine")
				return Cached(type.Name + ":" + path, () => { var o = (Object)Activator.CreateInstance(type); o.name = name; return o; });
			return null;
		}

		static Object Cached(string key, Func<Object> make)
		{
			if (!loaded.TryGetValue(key, out Object o)) loaded[key] = o = make();
			return o;
		}

		internal static void Clear() => loaded.Clear();

		// The prefab is an inactive template, not part of the scene; Instantiate makes the live copies.
		static GameObject LoadPrefab(string file, string name)
		{
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options);
			bool was = Engine.buildingPrefab;
			Engine.buildingPrefab = true;
			try { return Build(doc.RootElement, name, file); }
			finally { Engine.buildingPrefab = was; }
		}

		static GameObject Build(JsonElement e, string name, string file)
		{
			var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : name);
			if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
			if (e.TryGetProperty("active", out JsonElement active)) go.active = active.GetBoolean();
			if (e.TryGetProperty("components", out JsonElement comps))
				foreach (JsonElement c in comps.EnumerateArray())
				{
					string typeName = c.ValueKind == JsonValueKind.String ? c.GetString() : c.GetProperty("type").GetString();
					Type t = ComponentType(typeName);
					if (t == null) { Debug.LogError(file + ": no component type " + typeName); continue; }
					Component comp = go.AddComponent(t);
					if (c.ValueKind == JsonValueKind.Object)
						foreach (JsonProperty p in c.EnumerateObject()) if (p.Name != "type") Set(comp, p.Name, p.Value, file);
				}
			if (e.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement c in children.EnumerateArray())
					Build(c, "GameObject", file).transform.SetParent(go.transform, false);
			return go;
		}

		// By name: UnityEngine, UnityEngine.UI, then the global types of the loaded assemblies.
		static Type ComponentType(string name)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			Type Global() => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
			t = typeof(Object).Assembly.GetType("UnityEngine." + name) ?? typeof(Object).Assembly.GetType("UnityEngine.UI." + name) ?? Global();
			if (t == null)
			{
				// The game's assembly may not be loaded yet (nothing has touched its types): load what the loaded ones reference.
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().ToArray())
					foreach (AssemblyName r in a.GetReferencedAssemblies())
						try { Assembly.Load(r); } catch (Exception) { }
				t = Global();
			}
			if (t == null || !typeof(Component).IsAssignableFrom(t)) return null;
			return types[name] = t;
		}

		static void Set(Component comp, string key, JsonElement v, string file)
		{
			FieldInfo f = comp.GetType().GetField(key, BindingFlags.Public | BindingFlags.Instance);
			PropertyInfo p = f == null ? comp.GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance) : null;
			Type t = f?.FieldType ?? (p != null && p.CanWrite ? p.PropertyType : null);
			if (t == null) { Debug.LogError(file + ": " + comp.GetType().Name + " has no public " + key); return; }
			object value = Value(v, t);
			if (f != null) f.SetValue(comp, value); else p.SetValue(comp, value);
		}

		static object Value(JsonElement v, Type t)
		{
			float F(int i) => v[i].GetSingle();
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt32());
			if (t == typeof(Vector2)) return new Vector2(F(0), F(1));
			if (t == typeof(Vector3)) return new Vector3(F(0), F(1), v.GetArrayLength() > 2 ? F(2) : 0f);
			if (t == typeof(Color)) return new Color(F(0), F(1), F(2), v.GetArrayLength() > 3 ? F(3) : 1f);
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				for (int i = 0; i < a.Length; i++) a.SetValue(Value(v[i], t.GetElementType()), i);
				return a;
			}
			return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
		}
	}
}
