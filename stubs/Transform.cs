// Stand-in for Unity's Transform, RectTransform and a top-down orthographic Camera.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	// position = parent.position + localPosition: no rotation or scale in the math.
	public class Transform : Component, IEnumerable {
		internal Vector3 lp, ls = Vector3.one, le;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();
		public Transform parent { get => par; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, par)) return;
			var w = position;
			bool was = go.activeInHierarchy;
			par?.kids.Remove(this);
			par = p;
			p?.kids.Add(this);
			if (worldPositionStays) position = w;
			if (was != go.activeInHierarchy) go.Act(!was);
		}
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 position { get => par is null ? lp : par.position + lp; set => lp = par is null ? value : value - par.position; }
		public Vector3 localScale { get => ls; set => ls = value; }
		/// <summary>
		/// Angles are stored and returned exactly as set, so -90 reads back as -90, unlike Unity,
		/// which returns them wrapped into 0 to 360.
		/// </summary>
		public Vector3 localEulerAngles { get => le; set => le = value; }
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
		public Vector3 anchoredPosition3D { get => lp; set => lp = value; }
	}

	// Top-down: world x -> viewport x, world z -> viewport y, centred on the camera position.
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		internal float aspect => (float)Screen.width / Screen.height;
		public Vector3 WorldToViewportPoint(Vector3 w) {
			var p = transform.position;
			return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.z - p.z) / (2 * orthographicSize) + 0.5f, p.y - w.y);
		}
		internal Vector3 ViewportToWorldPoint(Vector3 v) {
			var p = transform.position;
			return new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect + p.x, 0, (v.y - 0.5f) * 2 * orthographicSize + p.z);
		}
		internal Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		internal Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
		/// <summary>
		/// The screen point's z is ignored and the result always lies at height 0, unlike Unity,
		/// where z gives the distance in front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
	}
}
