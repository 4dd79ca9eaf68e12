// Stand-in for the Unity engine's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): a plain replacement. Nothing is drawn; the player prints what each shows.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) call();
		}

		/// <summary>A copy whose listeners are moved to the targets that <paramref name="retarget"/> gives.</summary>
		internal UnityEvent CopyWith(Func<object, object> retarget)
		{
			var copy = new UnityEvent();
			foreach (UnityAction call in listeners)
			{
				object target = retarget(call.Target);
				copy.listeners.Add(target == call.Target ? call : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
			}
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;
		public Material material;
	}

	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.black;
	}

	public class Button : MonoBehaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class LayoutElement : MonoBehaviour { }

	public class CanvasGroup : MonoBehaviour
	{
		public bool blocksRaycasts = true;
	}

	public class GridLayoutGroup : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}
