// Stand-in for DOTween (DG.Tweening): linear tweens advanced by Engine.Step.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening {
	public delegate void TweenCallback();

	public enum Ease {
		InOutSine, OutExpo, OutElastic, InBack, OutBack, OutBounce
	}

	// Start values are taken when the tween starts (after its delay); eases are all linear.
	public class Tween {
		public TweenCallback onComplete;
		internal Object target;
		internal float dur, delay, t;
		internal Func<Action<float>> begin;
		Action<float> set;
		internal bool dead;
		public void Kill(bool complete = false) {
			if (dead) return;
			if (complete) { Apply(1); Done(); }
			dead = true;
		}
		void Apply(float p) { set = set ?? begin(); set(p); }
		void Done() { dead = true; try { onComplete?.Invoke(); } catch (Exception e) { Debug.LogError(e); } }
		internal bool Tick(float dt) {
			if (dead || target == null) return false;
			t += dt;
			if (t < delay) return true;
			float p = dur > 0 ? Math.Min(1, (t - delay) / dur) : 1;
			Apply(p);
			if (p >= 1) Done();
			return !dead;
		}
	}

	public class Tweener : Tween { }

	public static class DOTween {
		static List<Tween> all = new List<Tween>();
		internal static Tweener To(Object target, float duration, Func<Action<float>> begin) {
			var t = new Tweener { target = target, dur = duration, begin = begin };
			all.Add(t);
			return t;
		}
		internal static void Tick(float dt) { foreach (var t in all.ToArray()) if (!t.Tick(dt)) all.Remove(t); }
		internal static int Kill(object target, bool complete = false) {
			int n = 0;
			foreach (var t in all.ToArray()) if (ReferenceEquals(t.target, target) && !t.dead) { t.Kill(complete); n++; }
			return n;
		}
	}

	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
		public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween => t;
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class TweenExtensions {
		public static T Play<T>(this T t) where T : Tween => t;
	}

	public static class ShortcutExtensions {
		static Tweener V(Transform t, float d, Func<Vector3> get, Action<Vector3> put, Vector3 end) =>
			DOTween.To(t, d, () => { var s = get(); return p => put(Vector3.Lerp(s, end, p)); });
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => V(t, duration, () => t.localScale, v => t.localScale = v, endValue);
		public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
		/// <summary>
		/// Every overload in this file that takes snapping ignores it, unlike DOTween, where true
		/// rounds the tweened values to whole numbers.
		/// </summary>
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => V(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
			V(t, duration, () => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), new Vector3(0, endValue));
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) => V(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue);
		// Kills the tweens whose target is this component.
		public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
	}

	public static class DOTweenModuleUI {
		static Tweener C(Graphic g, float d, Func<Color, Color> end) => DOTween.To(g, d, () => { var s = g.color; var e = end(s); return p => g.color = Color.Lerp(s, e, p); });
		public static Tweener DOFade(this Graphic target, float endValue, float duration) => C(target, duration, s => new Color(s.r, s.g, s.b, endValue));
		public static Tweener DOColor(this Graphic target, Color endValue, float duration) => C(target, duration, s => endValue);
		static Tweener A(RectTransform t, float d, float? x, float? y) => DOTween.To(t, d, () => {
			var s = t.anchoredPosition;
			return p => { var v = t.anchoredPosition; if (x.HasValue) v.x = s.x + (x.Value - s.x) * p; if (y.HasValue) v.y = s.y + (y.Value - s.y) * p; t.anchoredPosition = v; };
		});
		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) => A(target, duration, endValue, null);
		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) => A(target, duration, null, endValue);
	}
}
