// Stand-in for the Unity engine (UnityEngine): Camera, Screen, renderers, sprites and textures, 2D physics, RectTransformUtility.
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 1136;
		public static bool fullScreen { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
		}
	}

	/// <summary>An orthographic camera looking along +z, without rotation.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled Camera on an active object tagged "MainCamera".</summary>
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

		float UnitsPerPixel => orthographicSize * 2f / pixelRect.height;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector2 c = pixelRect.center; Vector3 pos = transform.position;
			return new Vector3(pos.x + (p.x - c.x) * UnitsPerPixel, pos.y + (p.y - c.y) * UnitsPerPixel, pos.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector2 c = pixelRect.center; Vector3 pos = transform.position;
			return new Vector3(c.x + (p.x - pos.x) / UnitsPerPixel, c.y + (p.y - pos.y) / UnitsPerPixel, p.z - pos.z);
		}
	}

	public class Sprite : Object { }
	public class Material : Object { }

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Renderer : Behaviour
	{
		public Material material;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>A texture drawn on the screen: its position is in viewport space, its size is localScale of the screen plus pixelInset.</summary>
	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;

		Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w / 2 + pixelInset.x, p.y * Screen.height - h / 2 + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}

		public bool HitTest(Vector3 screenPosition) => enabled && GetScreenRect().Contains(screenPosition);
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		/// <summary>The box around transform.position + offset, offset and size scaled by localScale.</summary>
		internal bool Contains(Vector2 p)
		{
			Vector3 pos = transform.position, s = transform.localScale;
			float cx = pos.x + offset.x * s.x, cy = pos.y + offset.y * s.y;
			float hw = Mathf.Abs(size.x * s.x) / 2, hh = Mathf.Abs(size.y * s.y) / 2;
			return p.x >= cx - hw && p.x <= cx + hw && p.y >= cy - hh && p.y <= cy + hh;
		}
	}

	public static class Physics2D
	{
		/// <summary>The enabled box colliders of active objects that hold the point, by increasing z.</summary>
		public static Collider2D[] OverlapPointAll(Vector2 point) => Engine.AllObjects.Where(o => o.activeInHierarchy)
			.SelectMany(o => o.GetComponents<BoxCollider2D>()).Where(c => c.enabled && c.Contains(point))
			.OrderBy(c => c.transform.position.z).ToArray<Collider2D>();

		public static Collider2D OverlapPoint(Vector2 point) => OverlapPointAll(point).FirstOrDefault();
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// The screen point in rect's local space. Only the overlay canvas (cam null): the root canvas
		/// is centred on the screen, one unit a pixel.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Transform root = rect;
			for (Transform t = rect; t != null; t = t.parent) if (t.GetComponent<Canvas>() != null) root = t;
			localPoint = screenPoint - new Vector2(Screen.width / 2f, Screen.height / 2f) - (Vector2)(rect.position - root.position);
			return true;
		}
	}
}
