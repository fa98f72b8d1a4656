// Stand-in for the Unity engine: UI components (UnityEngine.UI) and UnityEvents (UnityEngine.Events); the host types into input fields.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public abstract class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic { }
	public class RawImage : MaskableGraphic { public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1); }
	public class Text : MaskableGraphic { public virtual string text { get; set; } = ""; }
	public class Selectable : MonoBehaviour { }
	public class CanvasScaler : MonoBehaviour { public float matchWidthOrHeight { get; set; } }
	public class GraphicRaycaster : MonoBehaviour { }
	public abstract class LayoutGroup : MonoBehaviour { public virtual float minHeight { get; set; } }
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }

		internal static readonly List<InputField> all = new List<InputField>();

		public string text { get; set; } = "";
		public Graphic placeholder;
		[NonSerialized] public SubmitEvent onEndEdit = new SubmitEvent();

		void OnEnable() { all.Remove(this); all.Add(this); }
		void OnDestroy() { all.Remove(this); }

		/// <summary>
		/// Unity's InputField has no such member: this one picks the most recently enabled field
		/// that is still enabled and active in the hierarchy, sets its text, raises onEndEdit, and
		/// throws InvalidOperationException when no field qualifies.
		/// </summary>
		internal static void TypeIntoFocused(string typed)
		{
			InputField f = all.LastOrDefault(i => i != null && i.enabled && i.gameObject.activeInHierarchy);
			if (f == null) throw new InvalidOperationException("no active InputField to type into");
			f.text = typed;
			f.onEndEdit.Invoke(typed);
		}
	}
}
