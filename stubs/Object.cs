// Stand-in for the Unity engine: objects, components, life cycle, Instantiate, Destroy, coroutines and Invoke.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine {
	public enum HideFlags { HideAndDontSave = 61 }

	public class Object {
		internal bool dead;
		string n;
		public HideFlags hideFlags;
		public string name { get => this is Component c ? c.go.n : n; set { if (this is Component c) c.go.n = value; else n = value; } }
		public static bool operator ==(Object a, Object b) {
			bool x = a is null || a.dead, y = b is null || b.dead;
			return x || y ? x && y : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.dead;

		public static void Destroy(Object o, float t = 0) { if (!(o is null)) Engine.dq.Add((o, Time.time + t)); }
		public static void DontDestroyOnLoad(Object o) {
			var g = o is Component c ? c.go : o as GameObject;
			if (g is null) return;
			if (!(g.transform.par is null)) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects");
			g.keep = true;
		}
		public static T FindObjectOfType<T>() where T : Object { var a = FindObjectsOfType(typeof(T)); return a.Length > 0 ? (T)a[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), x => (T)x);
		public static Object[] FindObjectsOfType(Type type) {
			var l = new List<Object>();
			// Only components are searched here, so asking for GameObject finds nothing, unlike
			// Unity, which returns matching GameObjects.
			foreach (var c in Engine.comps) if (type.IsInstanceOfType(c) && !c.dead && c.go.activeInHierarchy) l.Add(c);
			return l.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);

		static Object Clone(Object o, Transform p, bool stay) {
			var s = o is Component c ? c.go : (GameObject)o;
			var m = new Dictionary<Object, Object>();
			GameObject g;
			Engine.building++;
			try {
				g = Copy(s, m);
				foreach (var kv in m) if (kv.Key is Component a && !(a is Transform)) Fields(a, kv.Value, m, 0);
				g.name = s.name + "(Clone)";
				if (p is null) g.transform.lp = s.transform.position;
				else { g.transform.SetParent(p, false); if (stay) g.transform.position = s.transform.position; }
			} finally { Engine.building--; }
			if (g.activeInHierarchy) g.Act(true);
			return m[o];
		}

		static GameObject Copy(GameObject s, Dictionary<Object, Object> m) {
			var g = new GameObject(s.name) { self = s.self, hideFlags = s.hideFlags };
			RectTransform a = s.rt, b = g.rt;
			b.lp = a.lp; b.ls = a.ls; b.le = a.le; b.sizeDelta = a.sizeDelta;
			m[s] = g; m[a] = b;
			foreach (var c in s.cs)
				if (!(c is Transform)) { var n = (Component)Activator.CreateInstance(c.GetType()); g.Attach(n); m[c] = n; }
			foreach (var k in a.kids) { var t = Copy(k.go, m).transform; t.par = b; b.kids.Add(t); }
			return g;
		}

		const BindingFlags BF = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();

		// Game classes: public and [SerializeField] fields; stub classes: all their fields.
		static void Fields(object a, object b, Dictionary<Object, Object> m, int d) {
			for (var t = a.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BF))
					if ((stub || f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized) {
						var v = Dup(f.GetValue(a), m, d);
						if (v != Skip) f.SetValue(b, v);
					}
			}
			if (a is Behaviour x) ((Behaviour)b).en = x.en;
		}

		static object Dup(object v, Dictionary<Object, Object> m, int d) {
			if (v == null) return null;
			if (v is Object o) return m.TryGetValue(o, out var r) ? r : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is UnityEvent e) return e.Dup(m);
			// Nesting deeper than 7 levels is dropped here; Unity's serializer stops at a depth of
			// 10.
			if (v is Delegate || d > 7) return Skip;
			IList l = null;
			if (v is Array a) l = Array.CreateInstance(t.GetElementType(), a.Length);
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) l = (IList)Activator.CreateInstance(t);
			if (l != null) {
				int i = 0;
				foreach (var x in (IList)v) {
					var y = Dup(x, m, d + 1);
					if (y == Skip) return Skip;
					if (l is Array) l[i++] = y; else l.Add(y);
				}
				return l;
			}
			if (!t.IsSerializable || t.FullName.StartsWith("System.")) return Skip;
			var n = New(t);
			Fields(v, n, m, d + 1);
			return n;
		}
		internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is ConstructorInfo k ? k.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
	}

	public sealed class GameObject : Object {
		internal List<Component> cs = new List<Component>();
		internal bool self = true, keep, asset;
		public GameObject(string name) {
			this.name = name;
			Engine.objs.Add(this);
			// A new GameObject here gets a RectTransform, where Unity gives a plain Transform.
			Attach(new RectTransform());
		}
		internal RectTransform rt => (RectTransform)cs[0];
		public Transform transform => rt;
		public bool activeSelf => self;
		public bool activeInHierarchy => !asset && self && !dead && (rt.par is null || rt.par.go.activeInHierarchy);
		public void SetActive(bool v) {
			if (self == v) return;
			bool was = activeInHierarchy;
			self = v;
			if (was != activeInHierarchy) Act(!was);
		}
		internal void Act(bool on) {
			foreach (var c in cs.ToArray()) if (on) c.Wake(); else c.Sleep();
			foreach (var k in rt.kids.ToArray()) if (k.go.self) k.go.Act(on);
		}
		internal void Attach(Component c) { c.go = this; cs.Add(c); Engine.comps.Add(c); }
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t) {
			var c = (Component)Activator.CreateInstance(t);
			Attach(c);
			c.Wake();
			return c;
		}
		public T GetComponent<T>() { foreach (var c in cs) if (c is T t && !c.dead) return t; return default; }
		internal T GetComponentInParent<T>() {
			for (Transform t = rt; !(t is null); t = t.par) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
	}

	public class Component : Object {
		internal GameObject go;
		internal bool awoken, started, onEn;
		public GameObject gameObject => go;
		public Transform transform => go.rt;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		internal void Wake() {
			if (Engine.building > 0 || dead || !(this is MonoBehaviour b) || !go.activeInHierarchy) return;
			if (!awoken) { awoken = true; Engine.Send(this, "Awake"); }
			if (b.en && !onEn && !dead && go.activeInHierarchy) { onEn = true; Engine.Send(this, "OnEnable"); }
		}
		internal void Sleep() {
			if (onEn) { onEn = false; Engine.Send(this, "OnDisable"); }
			foreach (var c in Engine.cos) if (c.o == this) c.done = true;
		}
	}

	public class Behaviour : Component {
		internal bool en = true;
		public bool enabled {
			get => en;
			set {
				if (en == value) return;
				en = value;
				if (awoken && go.activeInHierarchy) { if (value) Wake(); else if (onEn) { onEn = false; Engine.Send(this, "OnDisable"); } }
			}
		}
		public bool isActiveAndEnabled => en && go.activeInHierarchy;
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour o;
		internal IEnumerator e;
		internal object w;
		internal bool done;
		internal int f;
		internal void Adv() {
			f = Time.frameCount;
			bool more;
			try { more = e.MoveNext(); } catch (Exception x) { Debug.LogError(x); done = true; return; }
			if (more) w = e.Current; else done = true;
		}
		// WaitForEndOfFrame: after LateUpdate; anything else (null): the next frame's Update.
		internal bool Ready(bool eof) => eof || w is WaitForEndOfFrame ? eof && w is WaitForEndOfFrame : f != Time.frameCount;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
			var c = new Coroutine { o = this, e = routine };
			Engine.cos.Add(c);
			c.Adv();
			return c;
		}
		public void Invoke(string methodName, float time) => Engine.timers.Add((this, methodName, Time.time + time));
	}
}
