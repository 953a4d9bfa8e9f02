// Stand-in for the Unity engine: frame step, Time, Application, scenes, Input, PlayerPrefs, Resources, Debug, Screen, JsonUtility, attributes.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objs = new List<GameObject>();
		internal static List<Component> comps = new List<Component>();
		internal static List<Coroutine> cos = new List<Coroutine>();
		internal static List<(MonoBehaviour o, string m, float t)> timers = new List<(MonoBehaviour, string, float)>();
		internal static List<(Object o, float t)> dq = new List<(Object, float)>();
		internal static int building;
		static Dictionary<(Type, string), MethodInfo> mc = new Dictionary<(Type, string), MethodInfo>();

		// Host: one frame.
		public static void Step(float deltaTime = 1f / 30f) {
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			for (int i = 0; i < comps.Count; i++)
				if (comps[i] is MonoBehaviour m && m.awoken && !m.started && !m.dead && m.isActiveAndEnabled) { m.started = true; Send(m, "Start"); }
			Each("Update");
			Cos(false);
			DG.Tweening.DOTween.Tick(Time.deltaTime);
			foreach (var x in timers.ToArray())
				if (x.t <= Time.time && timers.Remove(x) && !x.o.dead) Send(x.o, x.m);
			Each("LateUpdate");
			Cos(true);
			for (int i = 0; i < dq.Count; i++) if (dq[i].t <= Time.time) { Kill(dq[i].o); dq.RemoveAt(i--); }
			comps.RemoveAll(c => c.dead);
			SceneManager.Tick();
			Input.Clear();
			Time.t += Time.deltaTime;
		}

		static void Each(string msg) {
			foreach (var c in comps.ToArray()) if (c is MonoBehaviour m && m.started && !m.dead && m.isActiveAndEnabled) Send(m, msg);
		}

		static void Cos(bool eof) {
			foreach (var c in cos.ToArray())
				if (c.done) continue;
				else if (c.o.dead || !c.o.go.activeInHierarchy) c.done = true;
				else if (c.Ready(eof)) c.Adv();
			cos.RemoveAll(c => c.done);
		}

		internal static void Send(Component c, string n) {
			var t = c.GetType();
			if (!mc.TryGetValue((t, n), out var m)) {
				for (var k = t; m == null && k != typeof(MonoBehaviour); k = k.BaseType)
					foreach (var x in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (x.Name == n && x.GetParameters().Length == 0) { m = x; break; }
				mc[(t, n)] = m;
			}
			try { m?.Invoke(c, null); } catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		internal static void Kill(Object o) {
			if (o is null || o.dead) return;
			if (o is GameObject g) {
				if (g.activeInHierarchy) g.Act(false);
				g.rt.par?.kids.Remove(g.rt);
				Fin(g);
			} else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c) {
				c.Sleep();
				if (c.awoken) Send(c, "OnDestroy");
				c.dead = true;
				c.go.cs.Remove(c);
			} else o.dead = true;
		}

		static void Fin(GameObject g) {
			foreach (var k in g.rt.kids.ToArray()) Fin(k.go);
			foreach (var c in g.cs.ToArray()) {
				if (c.awoken) Send(c, "OnDestroy");
				c.dead = true;
			}
			g.dead = true;
			objs.Remove(g);
		}

		internal static void KillScene(bool all) {
			foreach (var g in objs.ToArray()) if (!g.dead && g.rt.par is null && (all || !g.keep)) Kill(g);
			comps.RemoveAll(c => c.dead);
		}
	}

	public static class Time {
		internal static double t;
		public static float time => (float)t;
		public static float deltaTime;
		internal static int frameCount;
	}

	public static class Application {
		public static bool isPlaying => true;
		public static void Quit() {
			foreach (var c in Engine.comps.ToArray()) if (c.awoken && !c.dead && c.go.activeInHierarchy) Engine.Send(c, "OnApplicationQuit");
			Engine.KillScene(true);
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1080 by 1920 in this stub, unlike Unity, where these report the real screen
		/// size.
		/// </summary>
		public static int width = 1080, height = 1920;
	}

	public static class Debug {
		public static void Log(object message) => Console.Out.WriteLine(message);
		// Only the stand-ins warn.
		internal static void LogWarning(object message) => Log("[warning] " + message);
		public static void LogError(object message) => Log("[error] " + message);
	}

	public class AsyncOperation : YieldInstruction {
		internal string scene;
		public float progress;
		public bool allowSceneActivation = true;
	}

	public enum KeyCode {
		S, UpArrow, DownArrow, RightArrow, LeftArrow
	}

	public static class Input {
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<int> down = new HashSet<int>();
		public static Vector3 mousePosition;
		// Host: down during the next frame.
		public static void SetKeyDown(KeyCode key) => keys.Add(key);
		// Host: down next frame at that point.
		public static void SetMouseButtonDown(int button, Vector3 screenPos) { down.Add(button); mousePosition = screenPos; }
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => down.Contains(button);
		internal static void Clear() { keys.Clear(); down.Clear(); }
	}

	// One JSON file: $UNITY_PLAYERPREFS or playerprefs.prefs.
	public static class PlayerPrefs {
		static Dictionary<string, string> d;
		static string at;
		static Dictionary<string, string> D {
			get {
				var p = Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") is string s && s != "" ? s : "playerprefs.prefs");
				if (d == null || p != at) {
					at = p;
					d = File.Exists(p) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(p)) : new Dictionary<string, string>();
				}
				return d;
			}
		}
		static string Get(string k, char t) => D.TryGetValue(k, out var v) && v[0] == t ? v.Substring(2) : null;
		/// <summary>
		/// Every set writes the whole file at once in this stub; Unity keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		static void Put(string k, char t, string v) { D[k] = t + ":" + v; Save(); }
		static CultureInfo IC => CultureInfo.InvariantCulture;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, IC) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string s ? float.Parse(s, IC) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static void SetInt(string key, int value) => Put(key, 'i', value.ToString(IC));
		public static void SetFloat(string key, float value) => Put(key, 'f', value.ToString("R", IC));
		public static void SetString(string key, string value) => Put(key, 's', value ?? "");
		public static void DeleteAll() { D.Clear(); Save(); }
		public static void Save() { var x = D; File.WriteAllText(at, JsonSerializer.Serialize(x)); }
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		// TextAsset: Resources/path.xml beside the program; else a blank placeholder.
		public static T Load<T>(string path) where T : Object {
			var n = path.Substring(path.LastIndexOf('/') + 1);
			Object o;
			if (typeof(T) == typeof(TextAsset)) {
				var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
				o = File.Exists(f) ? new TextAsset { text = File.ReadAllText(f), name = n } : null;
			} else if (typeof(T) == typeof(GameObject)) {
				if (!prefabs.TryGetValue(path, out var g)) {
					// A missing path still yields an empty, inactive GameObject in this stub,
					// unlike Unity, where Resources.Load returns null.
					prefabs[path] = g = new GameObject(n) { asset = true };
					Engine.objs.Remove(g);
					Engine.comps.Remove(g.rt);
				}
				o = g;
			} else { o = (Object)Activator.CreateInstance(typeof(T)); o.name = n; }
			return (T)o;
		}
	}

		public static class JsonUtility {
		static IEnumerable<FieldInfo> Fs(Type t) {
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
		}
		public static string ToJson(object obj) => W(obj)?.ToJsonString() ?? "";
		static JsonNode W(object v) {
			if (v == null) return null;
			var t = v.GetType();
			if (t.IsEnum) return Convert.ToInt64(v);
			if (t.IsPrimitive || v is string) return JsonSerializer.SerializeToNode(v, t);
			if (v is IList l) { var a = new JsonArray(); foreach (var x in l) a.Add(W(x)); return a; }
			var o = new JsonObject();
			foreach (var f in Fs(t)) o[f.Name] = W(f.GetValue(v));
			return o;
		}
		public static T FromJson<T>(string json) => (T)R(JsonNode.Parse(json), typeof(T));
		static object R(JsonNode n, Type t) {
			if (n == null) return null;
			if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
			if (t.IsPrimitive || t == typeof(string)) return n.Deserialize(t);
			if (t.IsArray) {
				var a = n.AsArray();
				var r = Array.CreateInstance(t.GetElementType(), a.Count);
				for (int i = 0; i < a.Count; i++) r.SetValue(R(a[i], t.GetElementType()), i);
				return r;
			}
			if (typeof(IList).IsAssignableFrom(t)) {
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in n.AsArray()) l.Add(R(x, t.GetGenericArguments()[0]));
				return l;
			}
			var o = Object.New(t);
			var j = n.AsObject();
			foreach (var f in Fs(t)) if (j.TryGetPropertyValue(f.Name, out var v)) f.SetValue(o, R(v, f.FieldType));
			return o;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static List<AsyncOperation> ops = new List<AsyncOperation>();
		// Host: a scene builder. Nothing wakes while it runs; then active objects wake in creation order.
		public static void Register(string sceneName, Action build) => builders[sceneName] = build;
		/// <summary>
		/// Runs synchronously in this stub: the old scene is gone and the new one awake when the
		/// call returns, whereas Unity completes LoadScene in the next frame.
		/// </summary>
		public static void LoadScene(string sceneName) {
			if (!builders.TryGetValue(sceneName, out var b)) { Debug.LogError("Scene '" + sceneName + "' is not registered"); return; }
			Engine.KillScene(false);
			Engine.building++;
			try { b(); } finally { Engine.building--; }
			var l = Engine.comps;
			for (int i = 0; i < l.Count; i++) if (!l[i].dead) l[i].Wake();
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) {
			var o = new AsyncOperation { scene = sceneName };
			ops.Add(o);
			return o;
		}
		internal static void Tick() {
			if (ops.Count == 0) return;
			var o = ops[0];
			// Progress rises by 0.3 per frame up to 0.9 whatever the scene, and only the first
			// pending operation advances, unlike Unity, where progress follows actual loading.
			if (o.progress < 0.9f) o.progress = Math.Min(0.9f, o.progress + 0.3f);
			else if (o.allowSceneActivation) { ops.RemoveAt(0); LoadScene(o.scene); o.progress = 1; }
		}
	}
}
