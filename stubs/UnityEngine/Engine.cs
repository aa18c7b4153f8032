// Stand-in for the Unity engine, not Unity itself: the player loop (Start, Update, Invoke,
// coroutines, deferred Destroy), scene loading and Resources, driven by the host a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// What the Unity player does: the host registers scenes and assets, then runs frames.
	/// </summary>
	public static class Engine
	{
		public const float FrameTime = 0.02f;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double next;
			public float rate;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<AsyncOperation> operations = new List<AsyncOperation>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static string activeScene = string.Empty;
		internal static int frame;
		internal static double now => frame * (double)FrameTime;

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>
		/// Makes the object a loadable asset: a registered GameObject leaves the scene (a prefab).
		/// </summary>
		public static void RegisterAsset(string path, Object asset)
		{
			if (asset.name == null)
				asset.name = path.Substring(path.LastIndexOf('/') + 1);
			if (asset is GameObject go)
				foreach (var o in go.Hierarchy())
					o.asset = true;
			assets[path] = asset;
		}

		/// <summary>
		/// Forgets every object, scene, asset and pending call (a fresh player).
		/// </summary>
		public static void Reset()
		{
			objects.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear();
			destroyQueue.Clear(); operations.Clear(); scenes.Clear(); assets.Clear();
			activeScene = string.Empty;
			frame = 0;
		}

		/// <summary>
		/// Destroys every object, as when the player quits.
		/// </summary>
		public static void Shutdown()
		{
			foreach (var go in objects.Where(o => o.transform.parent == null && !o.asset).ToList())
				DestroyNow(go);
		}

		internal static void Load(string name)
		{
			foreach (var go in objects.Where(o => o.transform.parent == null && !o.kept && !o.asset).ToList())
				DestroyNow(go);
			activeScene = name;
			Console.WriteLine("[scene] " + name);
			scenes[name]();
		}

		public static void Frame()
		{
			frame++;
			foreach (var op in operations.ToList())
				op.Advance();

			List<MonoBehaviour> starting;
			while ((starting = behaviours.Where(b => !b.started && Runs(b)).ToList()).Count > 0)
				foreach (var b in starting)
				{
					b.started = true;
					Call(b, "Start");
				}

			foreach (var b in behaviours.Where(b => b.started).ToList())
				if (Runs(b))
					Call(b, "Update");

			foreach (var i in invokes.ToList())
				if (invokes.Contains(i) && now >= i.next - 1e-6)
				{
					if (i.rate < 0)
						invokes.Remove(i);
					else
						i.next += i.rate;
					if (!i.owner.destroyed)
						Call(i.owner, i.method);
				}
			invokes.RemoveAll(i => i.owner.destroyed);

			foreach (var c in coroutines.Where(c => !c.endOfFrame && c.resumeFrame <= frame).ToList())
				Step(c);
			foreach (var c in coroutines.Where(c => c.endOfFrame).ToList())
				Step(c);

			foreach (var o in destroyQueue.ToList())
				if (o is GameObject go)
					DestroyNow(go);
				else if (o is Component c && !c.destroyed)
				{
					c.gameObject.components.Remove(c);
					Destroyed(c);
				}
			destroyQueue.Clear();
			Input.EndFrame();
		}

		static bool Runs(MonoBehaviour b) => !b.destroyed && !b.gameObject.asset && b.isActiveAndEnabled;

		internal static void Step(Coroutine c)
		{
			coroutines.Remove(c);
			if (c.owner.destroyed)
				return;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				return;
			}
			if (!more)
				return;
			// Only WaitForEndOfFrame is told apart: null, a nested IEnumerator or any other value
			// resumes the routine on the next frame, whereas Unity first runs a nested routine to
			// its end.
			c.endOfFrame = c.routine.Current is WaitForEndOfFrame;
			c.resumeFrame = frame + 1;
			coroutines.Add(c);
		}

		static void DestroyNow(GameObject root)
		{
			if (root.destroyed)
				return;
			var all = root.Hierarchy().ToList();
			foreach (var go in all)
				foreach (var c in go.components.ToList())
					Destroyed(c);
			foreach (var go in all)
				go.destroyed = true;
			root.transform.parent?.children.Remove(root.transform);
			objects.RemoveAll(o => o.destroyed);
		}

		static void Destroyed(Component c)
		{
			// Unity calls OnDestroy on a behaviour whose object has been active, even before its
			// Start; here one destroyed before its first Start gets no call.
			if (c is MonoBehaviour b && b.started)
				Call(b, "OnDestroy");
			c.destroyed = true;
			if (c is MonoBehaviour m)
				behaviours.Remove(m);
		}

		static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static void Call(MonoBehaviour target, string method)
		{
			MethodInfo info = null;
			for (var t = target.GetType(); info == null && t != null; t = t.BaseType)
				info = t.GetMethod(method, Any, null, Type.EmptyTypes, null);
			try
			{
				info?.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
		}

		// As in Unity, an exception in a script is logged and the frame goes on.
		static void LogException(Exception e) => Console.WriteLine("[exception] " + e);
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 s a frame; Unity measures the real time between frames.
		/// </summary>
		public static float deltaTime => Engine.FrameTime;
		public static float time => (float)Engine.now;
		/// <summary>
		/// Counts frames rather than wall-clock time as in Unity, so it always equals time here.
		/// </summary>
		public static float realtimeSinceStartup => (float)Engine.now;
	}

	public sealed class WaitForEndOfFrame
	{
	}

	/// <summary>
	/// Progress rises over a few frames to 0.9 and holds there until allowSceneActivation is set.
	/// </summary>
	public class AsyncOperation
	{
		internal Action complete;
		public float progress { get; private set; }
		public bool isDone { get; private set; }
		public bool allowSceneActivation { get; set; } = true;

		internal AsyncOperation(Action complete)
		{
			this.complete = complete;
			Engine.operations.Add(this);
		}

		internal void Advance()
		{
			if (progress >= 0.9f && allowSceneActivation)
			{
				Engine.operations.Remove(this);
				complete();
				progress = 1;
				isDone = true;
			}
			else
				progress = Mathf.Min(0.9f, progress + 0.3f);
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; private set; }

		internal ResourceRequest(string path) : base(null) => complete = () => asset = Resources.Load(path, typeof(Object));
	}

	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance) =>
			Engine.assets.TryGetValue(path, out var asset) && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;

		public static ResourceRequest LoadAsync(string path) => new ResourceRequest(path);
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded => name == Engine.activeScene;

		/// <summary>
		/// Gives the same list for any Scene value and includes objects kept across loads; in Unity
		/// each scene has its own roots, and kept objects sit in a separate scene.
		/// </summary>
		public GameObject[] GetRootGameObjects() =>
			Engine.objects.Where(o => !o.destroyed && !o.asset && o.transform.parent == null).ToArray();
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
		public static Scene GetSceneByName(string name) => new Scene { name = name };

		/// <summary>
		/// Loads at once: the old scene's objects are destroyed and the new one is built.
		/// </summary>
		public static void LoadScene(string sceneName) => Engine.Load(sceneName);

		public static AsyncOperation LoadSceneAsync(string sceneName) => new AsyncOperation(() => Engine.Load(sceneName));
	}
}
