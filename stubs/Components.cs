// Stand-in for Unity's camera, sound, particles, sprites and uGUI, written from what src/ calls.
// Nothing is drawn or played; the values are kept. Not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Orthographic: a fixed screen, a fixed view height, centred on the camera's x and y.
	/// </summary>
	public class Camera : Behaviour
	{
		public const float screenWidth = 1280, screenHeight = 720, viewHeight = 400;

		/// <summary>
		/// Unity returns the first enabled camera tagged MainCamera; this stub takes the first
		/// camera on an active object, with no tag or enabled check.
		/// </summary>
		public static Camera main
		{
			get { return Engine.Active<Camera>().FirstOrDefault(); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			var p = this.transform.position;
			float scale = viewHeight / screenHeight;
			return new Vector3(p.x + (screen.x - screenWidth / 2) * scale, p.y + (screen.y - screenHeight / 2) * scale, p.z + screen.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			var p = this.transform.position;
			float scale = screenHeight / viewHeight;
			return new Vector3((world.x - p.x) * scale + screenWidth / 2, (world.y - p.y) * scale + screenHeight / 2, world.z - p.z);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		/// <summary>The last clip played, for a listener to hear.</summary>
		public AudioClip lastPlayed;

		/// <summary>
		/// Unity plays the clip; this stub only records it and ignores the volume.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volume = 1f)
		{
			this.lastPlayed = clip;
		}
	}

	public class Material : Object
	{
		public Color color;
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public enum ParticleSystemSimulationSpace
	{
		Local,
		World,
	}

	public class ParticleSystem : Component
	{
		public bool emitting = true;
		public bool isPlaying = true;
		public ParticleSystemSimulationSpace simulationSpace;
		public float startSpeed;

		public struct EmissionModule
		{
			internal ParticleSystem system;

			public bool enabled
			{
				get { return this.system.emitting; }
				set { this.system.emitting = value; }
			}
		}

		public EmissionModule emission
		{
			get { return new EmissionModule { system = this }; }
		}

		public void Stop()
		{
			this.isPlaying = false;
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Canvas : Behaviour
	{
		/// <summary>
		/// Empty here, while Unity brings the layout of every canvas up to date.
		/// </summary>
		public static void ForceUpdateCanvases()
		{
		}
	}

	public class RectTransform : Transform
	{
		public enum Edge
		{
			Left,
			Right,
			Top,
			Bottom,
		}

		public enum Axis
		{
			Horizontal,
			Vertical,
		}

		/// <summary>Width and height.</summary>
		public Vector2 sizeDelta;

		/// <summary>
		/// The inset is ignored here and only the size is set, while Unity also places the rect at
		/// that inset from the edge.
		/// </summary>
		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			this.SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal)
			{
				this.sizeDelta.x = size;
			}
			else
			{
				this.sizeDelta.y = size;
			}
		}
	}

	public enum VerticalWrapMode
	{
		Truncate,
		Overflow,
	}

	public struct UILineInfo
	{
		public int startCharIdx;
	}

	/// <summary>
	/// Lays a text out in lines: breaks at '\n', words wrapped at a fixed width.
	/// </summary>
	public class TextGenerator
	{
		public const int width = 40;
		public IList<UILineInfo> lines = new List<UILineInfo>();

		public TextGenerator(string text)
		{
			int start = 0;
			foreach (var paragraph in text.Split('\n'))
			{
				int at = 0;
				do
				{
					this.lines.Add(new UILineInfo { startCharIdx = start + at });
					int end = at + width;
					if (end >= paragraph.Length)
					{
						break;
					}
					int space = paragraph.LastIndexOf(' ', end, width);
					at = space > at ? space + 1 : end;
				} while (true);
				start += paragraph.Length + 1;
			}
		}

		public int lineCount
		{
			get { return this.lines.Count; }
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = new Color(1, 1, 1);
		public VerticalWrapMode verticalOverflow;

		public TextGenerator cachedTextGenerator
		{
			get { return new TextGenerator(this.text); }
		}
	}

	public class Image : Behaviour
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Outline : Behaviour
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			List<Action> listeners = new List<Action>();

			public void AddListener(Action call)
			{
				this.listeners.Add(call);
			}

			public void Invoke()
			{
				this.listeners.ForEach(x => x());
			}
		}

		/// <summary>
		/// The host's click: runs onClick only while the button is interactable and active.
		/// </summary>
		public void Click()
		{
			if (this.interactable && this.enabled && this.gameObject.activeInHierarchy)
			{
				this.onClick.Invoke();
			}
		}
	}
}
