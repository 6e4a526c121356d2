// Stand-in for the Unity player's loop: frames, Time, Input, Invoke, coroutines, messages and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>
		/// True only for keys passed to PressKey before this frame began, unlike Unity, which reads
		/// the real keyboard.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		// Host-facing: the key is down during the next frame.
		public static void PressKey(KeyCode key)
		{
			pressed.Add(key);
		}

		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}
	}

	public static class Application
	{
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static string pending;

		public static string loadedLevelName { get; private set; }

		// Host-facing: the builder that makes a level's objects when it loads.
		public static void RegisterLevel(string name, Action build)
		{
			levels[name] = build;
		}

		public static void LoadLevel(string name)
		{
			if (!levels.ContainsKey(name)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pending = name;
		}

		internal static void EndFrame()
		{
			if (pending == null) return;
			string name = pending;
			pending = null;
			foreach (GameObject root in SceneGraph.roots.ToList()) Object.Destroy(root);
			Time.timeSinceLevelLoad = 0;
			loadedLevelName = name;
			levels[name]();
		}

		internal static void Clear()
		{
			levels.Clear();
			pending = null;
			loadedLevelName = null;
		}
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction {}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, fixedWait;
		internal float until;
		internal int frame;
		internal Coroutine waitFor;
	}

	// Host-facing: runs the game. Unity's API has no call for this.
	public static class Loop
	{
		class Call
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		static readonly List<Call> invokes = new List<Call>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static float fixedTime;

		public static event Action OnReset;

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / 0.02f));
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Reset()
		{
			foreach (GameObject root in SceneGraph.roots.ToList()) Object.Destroy(root);
			SceneGraph.roots.Clear();
			invokes.Clear();
			coroutines.Clear();
			Application.Clear();
			Physics2D.Clear();
			Resources.Clear();
			PlayerPrefs.Clear();
			Input.BeginFrame();
			Input.BeginFrame();
			Time.timeScale = 1f;
			Time.time = Time.unscaledTime = Time.timeSinceLevelLoad = 0;
			Time.frameCount = 0;
			fixedTime = 0;
			if (OnReset != null) OnReset();
		}

		static void Frame()
		{
			// Each frame advances exactly 0.02 s unscaled, and deltaTime is 0.02 times timeScale,
			// unlike Unity, where frame length follows the real clock.
			float dt = 0.02f * Time.timeScale;
			Input.BeginFrame();
			Time.unscaledDeltaTime = 0.02f;
			Time.unscaledTime += 0.02f;
			Time.time += dt;
			Time.timeSinceLevelLoad += dt;
			fixedTime += dt;
			while (fixedTime >= Time.fixedDeltaTime - 0.0001f && Time.timeScale > 0) {
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Resume(c => c.fixedWait);
			}
			Time.deltaTime = dt;
			Broadcast("Update");
			RunInvokes();
			Resume(c => !c.fixedWait && (c.waitFor != null ? c.waitFor.done : c.frame < Time.frameCount && Time.time >= c.until));
			Application.EndFrame();
			Time.frameCount++;
		}

		static void Broadcast(string message)
		{
			List<MonoBehaviour> live = SceneGraph.Live();
			foreach (MonoBehaviour b in live) {
				if (!b.started && b.live) {
					b.started = true;
					Messages.Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in live) {
				if (b.live && b.started) Messages.Call(b, message);
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Call { target = target, method = method, time = Time.time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(c => c.target == target && (method == null || c.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(c => c.target == target && c.method == method);
		}

		static void RunInvokes()
		{
			foreach (Call call in invokes.Where(c => c.time <= Time.time + 0.0001f).OrderBy(c => c.time).ToList()) {
				if (!invokes.Remove(call) || call.target.destroyed) continue;
				if (!Messages.Call(call.target, call.method))
					Debug.LogError("Trying to Invoke method: " + call.target.GetType().Name + "." + call.method + " couldn't be called.");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner)) c.done = true;
			coroutines.RemoveAll(c => c.owner == owner);
		}

		internal static void Forget(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			StopCoroutines(mb);
			CancelInvoke(mb, null);
		}

		static void Resume(Func<Coroutine, bool> due)
		{
			foreach (Coroutine c in coroutines.ToList()) {
				if (!c.done && due(c)) Step(c);
			}
		}

		static void Step(Coroutine c)
		{
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e);
				more = false;
			}
			if (!more) {
				c.done = true;
				coroutines.Remove(c);
				return;
			}
			object current = c.routine.Current;
			c.frame = Time.frameCount;
			c.fixedWait = current is WaitForFixedUpdate;
			c.waitFor = current as Coroutine;
			c.until = current is WaitForSeconds w ? Time.time + w.seconds - 0.0001f : 0;
		}
	}

	// Messages found by name through reflection, any visibility, base classes included.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			}
			cache[(type, name)] = found;
			return found;
		}

		internal static bool Call(MonoBehaviour target, string name, object value = null)
		{
			MethodInfo method = Find(target.GetType(), name);
			if (method == null) return false;
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = new object[parameters.Length];
			if (parameters.Length == 1) {
				Type type = parameters[0].ParameterType;
				if (value == null) args[0] = parameters[0].HasDefaultValue ? parameters[0].DefaultValue : (type.IsValueType ? Activator.CreateInstance(type) : null);
				else args[0] = type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type);
			}
			try {
				object result = method.Invoke(target, args);
				if (result is IEnumerator routine) target.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		internal static void Send(GameObject go, string name, object value, bool requireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) {
				received |= Call(b, name, value);
			}
			if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
