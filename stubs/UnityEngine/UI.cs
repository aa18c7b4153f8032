// Stand-in for Unity's UI, events and event system, not Unity itself: no drawing; the values the
// scripts set are kept, and a click reaches a button only as Unity's pointer click does.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);

		public void Invoke()
		{
			foreach (var call in listeners.ToArray())
				call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();

		/// <summary>
		/// True while the pointer is over a UI object; the host's commands keep it off the UI, a
		/// test may set it.
		/// </summary>
		public bool pointerOverUI;

		public bool IsPointerOverGameObject() => pointerOverUI;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = new Color(1, 1, 1);

		// Fades what is drawn; nothing is drawn here.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
		}

		// Sizes the rectangle to the sprite's pixels; the placeholder sprites have none.
		public void SetNativeSize()
		{
		}
	}

	public class Image : Graphic
	{
		float fill = 1;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get => fill;
			set => fill = Mathf.Clamp01(value);
		}
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public UnityEvent onClick { get; } = new UnityEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable)
				onClick.Invoke();
		}
	}
}
