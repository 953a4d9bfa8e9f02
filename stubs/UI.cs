// Stand-in for Unity UI (UnityEngine.UI, EventSystems, Events, Rendering) plus Canvas, Material, Sprite, audio and particles.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> ls = new List<UnityAction>();
		// Host: the listeners.
		public IReadOnlyList<UnityAction> Listeners => ls;
		public void AddListener(UnityAction call) => ls.Add(call);
		public void RemoveListener(UnityAction call) => ls.Remove(call);
		public void RemoveAllListeners() => ls.Clear();
		public void Invoke() { foreach (var a in ls.ToArray()) a(); }
		// A copy whose listeners on copied objects point at the copies.
		internal UnityEvent Dup(Dictionary<Object, Object> m) {
			var e = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (var a in ls) e.ls.Add(a.Target is Object o && m.TryGetValue(o, out var n) ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), n, a.Method) : a);
			return e;
		}
	}
}

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
		public virtual bool IsActive() => isActiveAndEnabled;
	}
}

namespace UnityEngine.Rendering {
	public enum StencilOp { Keep, Zero, Replace, IncrementSaturate, DecrementSaturate, Invert, IncrementWrap, DecrementWrap }
	public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
	[Flags] public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
}

namespace UnityEngine {
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class Canvas : Behaviour { }

	// A stencil material records its settings.
	public class Material : Object {
		public int stencilID, readMask, writeMask;
		public StencilOp operation;
		public CompareFunction compareFunction;
		public ColorWriteMask colorWriteMask;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, isPlaying;
		public float volume = 1;
		static string N(AudioClip c) => c != null ? c.name : "nothing";
		public void Play() { isPlaying = clip != null; Debug.Log("[audio] play " + N(clip) + (loop ? " loop" : "")); }
		public void Stop() { if (isPlaying) Debug.Log("[audio] stop " + N(clip)); isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Debug.Log("[audio] play " + N(clip));
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public void Play() => isPlaying = true;
	}

	public static class RectTransformUtility {
		// Rect at position, sizeDelta big, canvas centred on the screen.
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null) {
			var p = rect.position;
			return Math.Abs(screenPoint.x - p.x - Screen.width / 2f) <= rect.sizeDelta.x / 2 && Math.Abs(screenPoint.y - p.y - Screen.height / 2f) <= rect.sizeDelta.y / 2;
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
		public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
	}

	public class MaskableGraphic : Graphic {
		public bool maskable = true;
		protected bool m_ShouldRecalculateStencil = true;
		protected int m_StencilValue;
		protected Material m_MaskMaterial;
	}

	public class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		Sprite over;
		public Sprite overrideSprite { get => over != null ? over : sprite; set => over = value; }
		public Type type;
		public float fillAmount = 1;
	}

	public class Text : MaskableGraphic {
		public string text = "";
		public int fontSize = 14;
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable {
		float v;
		public float minValue, maxValue = 1;
		public float value { get => v; set => v = Mathf.Clamp(value, minValue, maxValue); }
	}

	public class ScrollRect : UIBehaviour {
		public RectTransform content;
		public float horizontalNormalizedPosition;
	}

	public class Mask : UIBehaviour {
		public RectTransform rectTransform => transform as RectTransform;
		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
	}

	public static class MaskUtilities {
		// The topmost Canvas among the transform and its ancestors.
		public static Transform FindRootSortOverrideCanvas(Transform start) {
			Transform f = null;
			for (var t = start; !(t is null); t = t.parent) if (t.GetComponent<Canvas>() != null) f = t;
			return f;
		}
		// Active masks among the ancestors of transform, up to stopAfter.
		public static int GetStencilDepth(Transform transform, Transform stopAfter) {
			int d = 0;
			if (ReferenceEquals(transform, stopAfter)) return 0;
			for (var t = transform.parent; !(t is null); t = t.parent) {
				var m = t.GetComponent<Mask>();
				if (m != null && m.IsActive()) d++;
				if (ReferenceEquals(t, stopAfter)) break;
			}
			return d;
		}
	}

	public static class StencilMaterial {
		public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask, int readMask, int writeMask) =>
			new Material { name = baseMat?.name, stencilID = stencilID, operation = operation, compareFunction = compareFunction, colorWriteMask = colorWriteMask, readMask = readMask, writeMask = writeMask };
		public static void Remove(Material customMat) { }
	}
}
