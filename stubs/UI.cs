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
	public enum StencilOp { Keep }
	public enum CompareFunction { NotEqual = 6 }
	[Flags] public enum ColorWriteMask { All = 15 }
}

namespace UnityEngine {
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class Canvas : Behaviour { }

	// A stencil material records its stencil value and test.
	public class Material : Object {
		public int stencilID;
		public CompareFunction compareFunction;
	}

	// Plays, and reports playing, only while active and enabled: an inactive source is silent.
	public class AudioSource : Behaviour {
		AudioClip c;
		// A new clip stops what plays, as in Unity.
		public AudioClip clip { get => c; set { if (value != c) on = false; c = value; } }
		public bool loop;
		bool on;
		public float volume = 1;
		public bool isPlaying => on && isActiveAndEnabled;
		static string N(AudioClip c) => c != null ? c.name : "nothing";
		bool Can() { if (!isActiveAndEnabled) Debug.LogWarning("Can not play a disabled audio source"); return isActiveAndEnabled; }
		// With no clip it plays nothing and says nothing, as in Unity.
		public void Play() { if (!Can()) return; on = clip != null; if (on) Debug.Log("[audio] play " + N(clip) + (loop ? " loop" : "")); }
		public void Stop() { if (isPlaying) Debug.Log("[audio] stop " + N(clip)); on = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { if (Can()) Debug.Log("[audio] play " + N(clip)); }
	}

	// Draws nothing here.
	public class ParticleSystem : Component {
		public void Play() { }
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
		public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
	}

	public class MaskableGraphic : Graphic {
		public bool maskable = true;
		protected bool m_ShouldRecalculateStencil = true;
		protected int m_StencilValue;
		protected Material m_MaskMaterial;
	}

	public class Image : MaskableGraphic {
		public Sprite sprite;
		Sprite over;
		public Sprite overrideSprite { get => over != null ? over : sprite; set => over = value; }
	}

	public class Text : MaskableGraphic {
		public string text = "";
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
		// From 0 to 1.
		public float value { get => v; set => v = Mathf.Clamp01(value); }
	}

	public class ScrollRect : UIBehaviour { }

	public class Mask : UIBehaviour {
		public RectTransform rectTransform => transform as RectTransform;
		// Inside its rect while active and enabled; every point while not.
		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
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
			new Material { name = baseMat?.name, stencilID = stencilID, compareFunction = compareFunction };
		public static void Remove(Material customMat) { }
	}
}
