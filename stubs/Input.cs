// Stand-in for Unity's Input and its EventSystem's pointer events, written from what src/ calls.
// The host sets the mouse and keys as a device would. Not Unity.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum KeyCode
	{
		P,
		Escape,
	}

	public static class Input
	{
		static HashSet<object> held = new HashSet<object>(), wanted = new HashSet<object>();
		static HashSet<object> down = new HashSet<object>(), up = new HashSet<object>();

		public static Vector3 mousePosition { get; private set; }

		/// <summary>The host moves the mouse, in screen pixels.</summary>
		public static void SetMouse(Vector3 screen)
		{
			mousePosition = screen;
		}

		/// <summary>The host holds or lets go of a mouse button (0, 1) or a key, from the next frame.</summary>
		public static void Hold(object buttonOrKey, bool pressed)
		{
			if (pressed)
			{
				wanted.Add(buttonOrKey);
			}
			else
			{
				wanted.Remove(buttonOrKey);
			}
		}

		internal static void BeginFrame()
		{
			down = new HashSet<object>(wanted.Except(held));
			up = new HashSet<object>(held.Except(wanted));
			held = new HashSet<object>(wanted);
		}

		public static bool GetMouseButtonDown(int button) { return down.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
	}

	/// <summary>
	/// Finds the object under the pointer and sends it the pointer and drag events.
	/// </summary>
	internal static class EventSystem
	{
		static GameObject hover, pressed, dragged;
		static int button = -1;
		static bool dragging;
		static Vector3 lastMouse;

		internal static void Reset()
		{
			hover = pressed = dragged = null;
			button = -1;
			dragging = false;
		}

		/// <summary>
		/// The first object from go up its parents with a handler; each handler there gets the call.
		/// </summary>
		static GameObject Execute<T>(GameObject go, System.Action<T> call)
		{
			for (var t = go ? go.transform : null; t != null; t = t.parent)
			{
				var handlers = t.gameObject.components.OfType<T>().ToList();
				if (handlers.Count > 0)
				{
					handlers.ForEach(call);
					return t.gameObject;
				}
			}
			return null;
		}

		internal static void Process()
		{
			var camera = Camera.main;
			if (!camera)
			{
				return;
			}
			var point = (Vector2)camera.ScreenToWorldPoint(Input.mousePosition);
			// Unity finds targets through raycasters over graphics and colliders; here only
			// enabled CircleCollider2D circles are hit, the lowest z first.
			var hits = Engine.Active<CircleCollider2D>()
				.Where(x => x.enabled && (x.center - point).magnitude <= x.radius)
				.OrderBy(x => x.transform.position.z).ThenBy(x => (x.center - point).magnitude)
				.Select(x => x.gameObject).Distinct().ToList();
			var top = hits.FirstOrDefault();
			var data = new PointerEventData { position = Input.mousePosition, hovered = hits, button = (PointerEventData.InputButton)System.Math.Max(button, 0) };
			if (top != hover)
			{
				Execute<IPointerExitHandler>(hover, x => x.OnPointerExit(data));
				hover = top;
				Execute<IPointerEnterHandler>(top, x => x.OnPointerEnter(data));
			}
			for (int b = 0; b < 2 && button < 0; b++)
			{
				if (Input.GetMouseButtonDown(b))
				{
					button = b;
					data.button = (PointerEventData.InputButton)b;
					pressed = Execute<IPointerDownHandler>(top, x => x.OnPointerDown(data));
					dragged = Execute<IDragHandler>(top, x => { });
					dragging = false;
				}
			}
			if (button >= 0)
			{
				// Unity starts a drag only once the pointer moves past the drag threshold, 10
				// pixels by default; here any move of a pressed pointer starts it.
				if (Input.mousePosition != lastMouse && dragged)
				{
					if (!dragging)
					{
						dragging = true;
						Execute<IBeginDragHandler>(dragged, x => x.OnBeginDrag(data));
					}
					Execute<IDragHandler>(dragged, x => x.OnDrag(data));
				}
				// Unity also sends OnPointerClick when the press and the release land on the same
				// object; no click event is sent here.
				if (Input.GetMouseButtonUp(button))
				{
					Execute<IPointerUpHandler>(pressed, x => x.OnPointerUp(data));
					if (dragging)
					{
						Execute<IEndDragHandler>(dragged, x => x.OnEndDrag(data));
					}
					Reset();
					hover = top;
				}
			}
			lastMouse = Input.mousePosition;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public enum InputButton
		{
			Left,
			Right,
		}

		public InputButton button;
		public Vector2 position;
		public List<GameObject> hovered;
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
