// Stand-in for the Unity engine's player loop: messages found by name, Invoke timers, coroutines, deferred destruction and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Timer { public MonoBehaviour target; public string method; public float next, rate; }
		internal class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public object wait; public bool done; }

		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static List<Component> pendingWake = new List<Component>();
		static List<Object> pendingDestroy = new List<Object>();
		internal static List<Timer> timers = new List<Timer>();
		static List<Routine> routines = new List<Routine>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLoad;
		static AsyncOperation pendingOp;
		static int deferDepth;

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && !g.isAsset).ToList(); }

		class DeferScope : IDisposable
		{
			public void Dispose()
			{
				if (--deferDepth > 0)
					return;
				List<Component> list = pendingWake.ToList();
				pendingWake.Clear();
				foreach (Component c in list)
					Wake(c);
			}
		}

		// Inside this scope new components wake only when it ends, once their fields are set.
		internal static IDisposable Defer() { deferDepth++; return new DeferScope(); }

		internal static void Awaken(Component c)
		{
			if (deferDepth > 0)
				pendingWake.Add(c);
			else
				Wake(c);
		}

		static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.awoken || mb.destroyed || mb.go.isAsset || !mb.go.activeInHierarchy)
				return;
			mb.awoken = true;
			Send(mb, "Awake");
			if (mb.enabled && !mb.destroyed)
				Send(mb, "OnEnable");
			startQueue.Add(mb);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.isAsset)
				return;
			foreach (Component c in go.components.ToList())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (active && !mb.awoken)
					Awaken(mb);
				else if (mb.awoken && mb.enabled)
				{
					if (!active)
						routines.RemoveAll(r => r.owner == mb);
					Send(mb, active ? "OnEnable" : "OnDisable");
				}
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf)
					ActiveChanged(child.gameObject, active);
		}

		internal static void MarkAsset(GameObject go)
		{
			go.isAsset = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children)
				MarkAsset(child.gameObject);
		}

		static MethodInfo Find(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			methods[key] = m;
			return m;
		}

		// Calls a message by name, private too; an exception is printed and the loop goes on, as the engine's console does.
		internal static object Send(Component c, string name, params object[] args)
		{
			MethodInfo m = Find(c.GetType(), name, args.Length) ?? (args.Length > 0 ? Find(c.GetType(), name, 0) : null);
			if (m == null)
				return null;
			try
			{
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
				if (r is IEnumerator && c is MonoBehaviour)
					StartRoutine((MonoBehaviour)c, (IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("[exception] " + c.GetType().Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		internal static void SendToAll(string name, params object[] args)
		{
			foreach (GameObject go in Live().Where(g => g.activeInHierarchy))
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
					if (mb.awoken && mb.enabled && !mb.destroyed)
						Send(mb, name, args);
		}

		internal static void Schedule(MonoBehaviour target, string method, float time, float rate)
		{
			if (Find(target.GetType(), method, 0) == null)
				Debug.Log("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
			else
				timers.Add(new Timer { target = target, method = method, next = Time.time + time, rate = rate });
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator it)
		{
			Routine r = new Routine { owner = owner };
			r.stack.Push(it);
			routines.Add(r);
			Step(r);
			return new Coroutine { routine = r };
		}

		static void Step(Routine r)
		{
			r.wait = null;
			while (r.stack.Count > 0)
			{
				IEnumerator it = r.stack.Peek();
				bool more;
				try { more = it.MoveNext(); }
				catch (Exception e) { Console.Error.WriteLine("[exception] coroutine of " + r.owner.GetType().Name + ": " + e); more = false; r.stack.Clear(); break; }
				if (!more) { r.stack.Pop(); continue; }
				if (it.Current is IEnumerator) { r.stack.Push((IEnumerator)it.Current); continue; }
				r.wait = it.Current;
				return;
			}
			r.done = true;
			routines.Remove(r);
		}

		static bool Ready(Routine r, bool endOfFrame)
		{
			if (r.wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (r.wait is AsyncOperation)
				return ((AsyncOperation)r.wait).isDone;
			if (r.wait is Coroutine)
				return ((Coroutine)r.wait).routine.done;
			// Any other yielded value, a WaitForSeconds included, resumes on the next frame in
			// this stub, while Unity holds a WaitForSeconds for its seconds of game time.
			return true;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToList())
				if (!r.done && r.owner && Ready(r, endOfFrame))
					Step(r);
		}

		static List<MonoBehaviour> Running()
		{
			return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.awoken && m.enabled && !m.destroyed).ToList();
		}

		// One frame of the player loop.
		internal static void Frame()
		{
			Time.frameCount++;
			// Taken from the frame count in double, so a float sum's rounding can't make a timer a frame late.
			Time.time = (float)(Time.frameCount * (double)Time.deltaTime);
			Input.BeginFrame();
			foreach (MonoBehaviour mb in startQueue.ToList())
			{
				if (mb.destroyed || mb.started || !mb.go.activeInHierarchy || !mb.enabled)
					continue;
				startQueue.Remove(mb);
				mb.started = true;
				Send(mb, "Start");
			}
			// FixedUpdate runs exactly once a frame here, before Update, while Unity runs it zero
			// or more times a frame on its own fixed time step.
			foreach (MonoBehaviour mb in Running())
				if (mb.started && !mb.destroyed)
					Send(mb, "FixedUpdate");
			foreach (MonoBehaviour mb in Running())
				if (mb.started && !mb.destroyed)
					Send(mb, "Update");
			// No LateUpdate is sent in this stub, while Unity calls it on each running behaviour
			// after Update every frame.
			RunTimers();
			RunRoutines(false);
			RunRoutines(true);
			Flush();
			Input.EndFrame();
		}

		static void RunTimers()
		{
			foreach (Timer t in timers.OrderBy(x => x.next).ToList())
			{
				if (t.next > Time.time + 1e-4f || !timers.Contains(t))
					continue;
				if (!t.target)
				{
					timers.Remove(t);
					continue;
				}
				// A repeating timer fires at most once a frame.
				if (t.rate < 0)
					timers.Remove(t);
				else
					t.next = Math.Max(t.next + t.rate, Time.time + 1e-3f);
				Send(t.target, t.method);
			}
		}

		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !obj.destroyed && !pendingDestroy.Contains(obj))
				pendingDestroy.Add(obj);
		}

		// Destruction happens at the end of the frame, as in the engine; a load then replaces the scene.
		internal static void Flush()
		{
			while (pendingDestroy.Count > 0)
			{
				List<Object> list = pendingDestroy.ToList();
				pendingDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
			if (pendingLoad == null)
				return;
			string scene = pendingLoad;
			AsyncOperation op = pendingOp;
			pendingLoad = null;
			pendingOp = null;
			foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g.keep))
				DestroyNow(go);
			Application.loadedLevelName = scene;
			Action build;
			if (scenes.TryGetValue(scene, out build))
				using (Defer())
					build();
			else
				Debug.Log("Level '" + scene + "' couldn't be loaded");
			if (op != null)
				op.isDone = true;
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToList())
					DestroyNow(child.gameObject);
				foreach (Component comp in go.components.ToList())
					if (!(comp is Transform))
						DestroyNow(comp);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				go.transform.destroyed = true;
				objects.Remove(go);
			}
			else if (c != null && !(c is Transform))
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && !c.go.isAsset)
				{
					if (mb.enabled && c.go.activeInHierarchy)
						Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
				timers.RemoveAll(t => t.target == c);
				routines.RemoveAll(r => r.owner == c);
			}
		}

		internal static AsyncOperation Load(string scene)
		{
			pendingLoad = scene;
			pendingOp = new AsyncOperation();
			return pendingOp;
		}

		internal static void DestroyAll()
		{
			foreach (GameObject go in Live().Where(g => g.transform.parent == null))
				DestroyNow(go);
		}
	}
}
