// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform, ScriptableObject, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type[] types;
		public RequireComponent(Type t0) { types = new[] { t0 }; }
		public RequireComponent(Type t0, Type t1) { types = new[] { t0, t1 }; }
		public RequireComponent(Type t0, Type t1, Type t2) { types = new[] { t0, t1, t2 }; }
	}

	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// Unity's null test: a destroyed object compares equal to null.
		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj) => Engine.DestroyLater(obj, 0f);
		public static void Destroy(Object obj, float t) => Engine.DestroyLater(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		/// <summary>
		/// Any object's GameObject is marked to be kept here, even one that has a parent, unlike
		/// Unity, which keeps only root objects and logs a warning for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.keep = true;
		}

		public static Object Instantiate(Object original) => Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);

		// Builds the hierarchy anew (live, "<name>(Clone)"), copies the serialized fields with references
		// inside the hierarchy remapped to the copies, binds fields by name, then runs the Awakes.
		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Engine.BeginBuild();
			try
			{
				GameObject copy = CloneTree(src, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
				copy.name = src.name + "(Clone)";
				copy.transform.position = src.transform.position;
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				Engine.Bind(copy);
				return map[original];
			}
			finally { Engine.EndBuild(); }
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag };
			g.active = src.active;
			map[src] = g;
			if (src.transform is RectTransform sr)
			{
				g.MakeRect();
				var r = (RectTransform)g.transform;
				r.sizeDelta = sr.sizeDelta; r.pivot = sr.pivot;
			}
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			map[src.transform] = g.transform;
			foreach (Component c in src.components.ToArray())
				if (!(c is Transform)) map[c] = g.AddComponent(c.GetType(), false);
			foreach (Transform child in src.transform.children.ToArray())
				CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
			return g;
		}

		// Unity copies public and [SerializeField] fields (the engine's own components: all their state).
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// The walk stops at Behaviour, so the enabled flag is never copied and a clone of a
			// disabled component comes out enabled in this stub, unlike Unity, which keeps the
			// source's enabled state.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = t.Assembly == typeof(Object).Assembly;
					if (f.IsInitOnly || f.IsNotSerialized || !Copyable(f.FieldType)) continue;
					if (f.IsPublic || engine || f.IsDefined(typeof(SerializeField))) f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		/// <summary>
		/// A field whose type is a plain [Serializable] class, or an array or List of one, is not
		/// copied in this stub, so the clone keeps its own initial value, unlike Unity, which
		/// copies such fields by value.
		/// </summary>
		static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| (t.IsArray && Copyable(t.GetElementType()))
			|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]));

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (v is Array a)
			{
				Array c = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(Remap(a.GetValue(i), map), i);
				return c;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var c = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) c.Add(Remap(e, map));
				return c;
			}
			return v;
		}
	}

	public class ScriptableObject : Object { }

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled only stores the flag in this stub, unlike Unity, which calls OnEnable or
		/// OnDisable on a MonoBehaviour of an active object when the value changes.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, isPrefab;
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isPrefab = Engine.buildingPrefab;
			transform = new Transform { go = this };
			this.components.Add(transform);
			if (!isPrefab) Engine.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => !isPrefab && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => AddComponent(type, true);

		internal Component AddComponent(Type type, bool addRequired)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform)) MakeRect();
				return transform;
			}
			if (addRequired)
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (Type t in rc.types) if (t != null && GetComponent(t) == null) AddComponent(t);
			for (Type t = type; t != null; t = t.BaseType)
				if (t.Namespace == "UnityEngine.UI" || t == typeof(Canvas) || t == typeof(CanvasGroup)) { MakeRect(); break; }
			var c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b && !isPrefab) Engine.Added(b);
			return c;
		}

		// A UI object's transform is a RectTransform: the Transform is replaced, keeping its place and state.
		internal void MakeRect()
		{
			Transform old = transform;
			if (old is RectTransform) return;
			var r = new RectTransform { go = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
			r.parentT = old.parentT;
			if (r.parentT != null) r.parentT.children[r.parentT.children.IndexOf(old)] = r;
			foreach (Transform child in old.children) { child.parentT = r; r.children.Add(child); }
			old.children.Clear();
			components[components.IndexOf(old)] = r;
			transform = r;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default;
		}
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Descendants(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Descendants(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
					if (!b.destroyed) received |= Engine.Send(b, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Finds an active object by name ("a/b" walks the hierarchy).
		public static GameObject Find(string name)
		{
			// The leading slash is dropped, so "/a" also matches an object named a that has a
			// parent, unlike Unity, where a leading slash limits the search to root objects.
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.name != path[0] || !g.activeInHierarchy) continue;
				if (path.Length == 1) return g;
				Transform t = g.transform.Find(string.Join("/", path.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	/// <summary>position = parent's position + localPosition (parents' rotation and scale are ignored).</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.position + localPosition;
			set => localPosition = parentT == null ? value : value - parentT.position;
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set
			{
				if (parentT == null) { localRotation = value; return; }
				Quaternion p = parentT.rotation;
				localRotation = new Quaternion(-p.x, -p.y, -p.z, p.w) * value;
			}
		}
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public void SetParent(Transform parent) => SetParent(parent, true);
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			bool was = go.activeInHierarchy;
			parentT?.children.Remove(this);
			parentT = parent;
			parent?.children.Add(this);
			if (parent is RectTransform) go.MakeRect();
			Transform t = go.transform;
			if (worldPositionStays) { t.position = p; t.rotation = r; }
			if (was != go.activeInHierarchy) Engine.ActiveChanged(go, !was);
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public void SetAsLastSibling()
		{
			// An object without a parent stays where it is in this stub, unlike Unity, which moves
			// a root object to the end of the scene's root objects.
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Add(this);
		}
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}
