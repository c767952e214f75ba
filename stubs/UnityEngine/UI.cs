// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, Canvas, CanvasGroup): the uGUI parts the scripts use.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent<T0, T1>
	{
		readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> call) => calls.Add(call);
		/// <summary>
		/// Only listeners added through AddListener are called here; Unity's UnityEvent also
		/// invokes persistent listeners set up in the editor.
		/// </summary>
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in calls.ToArray()) c(arg0, arg1); }
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	/// <summary>The host presses buttons by SendMessage to their objects.</summary>
	public class Button : UIBehaviour { }

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public MovementType movementType = MovementType.Elastic;
	}
}
