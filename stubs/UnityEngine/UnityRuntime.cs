// Stands in for Unity's engine API: the player loop itself. UnityRuntime is the hook a host program uses to play
// Unity's part: it runs frames (Start, Update, coroutines, LateUpdate, end of frame, Destroy, scene loads), feeds
// Input, builds scenes through the host's SceneBuilder, and shows the host the live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class UnityRuntime
	{
		static readonly List<GameObject> live = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Tuple<string, bool, AsyncOperation>> loadQueue = new List<Tuple<string, bool, AsyncOperation>>();
		static readonly List<string> scenes = new List<string>();
		static readonly Dictionary<string, GameObject> resourcePrefabs = new Dictionary<string, GameObject>();
		static readonly List<Component> pending = new List<Component>();
		static int holdDepth;
		static string persistentDataPath;

		/// <summary>Builds the named scene's objects; returns false when there is no such scene.</summary>
		public static Func<string, bool> SceneBuilder;

		/// <summary>Builds the prefab that Resources.Load finds under a path when none was registered; null when there is none.</summary>
		public static Func<string, GameObject> ResourcePrefabBuilder;

		/// <summary>Every Debug message: (text, stack trace, type).</summary>
		public static event Action<string, string, LogType> LogMessageReceived;

		public static bool QuitRequested { get; internal set; }

		public static string PersistentDataPath
		{
			get
			{
				if (persistentDataPath == null)
				{
					persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityPlayer", "PersistentData");
				}
				Directory.CreateDirectory(persistentDataPath);
				return persistentDataPath;
			}
			set
			{
				persistentDataPath = value;
			}
		}

		public static string ResourcesRoot
		{
			get
			{
				return Path.Combine(AppContext.BaseDirectory, "Resources");
			}
		}

		/// <summary>The live root objects of the loaded scenes (prefabs excluded), in creation order.</summary>
		public static IEnumerable<GameObject> RootObjects
		{
			get
			{
				foreach (GameObject go in live.ToArray())
				{
					if (!go.destroyed && !go.isPrefab && ReferenceEquals(go.transform.parent, null))
					{
						yield return go;
					}
				}
			}
		}

		public static IList<string> LoadedScenes
		{
			get
			{
				return scenes.AsReadOnly();
			}
		}

		public static void RegisterResourcePrefab(string path, GameObject prefab)
		{
			MarkAsPrefab(prefab);
			resourcePrefabs[path] = prefab;
		}

		/// <summary>Keeps the object as a prefab: dormant (no messages), outside the scene roots, kept by scene loads.
		/// Its activeSelf is left as it is, and clones copy it.</summary>
		public static void MarkAsPrefab(GameObject go)
		{
			go.isPrefab = true;
			RefreshHierarchy(go);
		}

		public static void PressKey(KeyCode key)
		{
			Input.Press(key.ToString());
		}

		public static void PressButton(string button)
		{
			Input.Press(button);
		}

		/// <summary>The host is closing: OnApplicationQuit to every live script, then PlayerPrefs are saved.</summary>
		public static void Shutdown()
		{
			foreach (Component c in Behaviours())
			{
				Messages.Call(c, "OnApplicationQuit", null, false);
			}
			PlayerPrefs.Save();
		}

		/// <summary>Runs the action as the main thread: task continuations scheduled from it without a scheduler
		/// (TaskScheduler.Current) come back to the frame loop, which runs them each frame after the coroutines.</summary>
		public static void RunOnMainThread(Action action)
		{
			MainThread.Run(action);
		}

		/// <summary>Runs one frame in Unity's order.</summary>
		public static void RunFrame(float deltaTime)
		{
			MainThread.Run(() => Frame(deltaTime));
		}

		static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			List<Component> all = Behaviours();
			foreach (Component c in all)
			{
				if (!c.started && Running(c))
				{
					c.started = true;
					Messages.Call(c, "Start", null, false);
				}
			}
			foreach (Component c in all)
			{
				if (c.started && Running(c))
				{
					Messages.Call(c, "Update", null, false);
				}
			}
			Coroutines.Resume(false);
			MainThread.Drain();
			foreach (Component c in all)
			{
				if (c.started && Running(c))
				{
					Messages.Call(c, "LateUpdate", null, false);
				}
			}
			Coroutines.Resume(true);
			ProcessDestroys();
			ProcessLoads();
		}

		/// <summary>Destroys every object and clears coroutines, time, input, prefs cache and queued loads.</summary>
		public static void Reset()
		{
			foreach (GameObject go in live.ToArray())
			{
				if (ReferenceEquals(go.transform.parent, null))
				{
					DestroyNow(go);
				}
			}
			live.Clear();
			destroyQueue.Clear();
			loadQueue.Clear();
			scenes.Clear();
			resourcePrefabs.Clear();
			pending.Clear();
			holdDepth = 0;
			Coroutines.Clear();
			MainThread.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			QuitRequested = false;
		}

		static bool Running(Component c)
		{
			return !c.destroyed && c.born && c.enabledState && c.owner.activeInHierarchy;
		}

		static List<Component> Behaviours()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in live)
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is MonoBehaviour)
						{
							list.Add(c);
						}
					}
				}
			}
			return list;
		}

		internal static void Log(string text, string stack, LogType type)
		{
			Action<string, string, LogType> handler = LogMessageReceived;
			if (handler != null)
			{
				handler(text, stack, type);
			}
		}

		// ---- objects and components

		internal static void Register(GameObject go)
		{
			live.Add(go);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in live.ToArray())
			{
				if (!go.destroyed)
				{
					yield return go;
				}
			}
		}

		internal static List<Object> FindComponents(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in live)
			{
				if (go.activeInHierarchy)
				{
					if (type.IsInstanceOfType(go))
					{
						found.Add(go);
					}
					foreach (Component c in go.components)
					{
						if (!c.destroyed && type.IsInstanceOfType(c))
						{
							found.Add(c);
						}
					}
				}
			}
			return found;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type t = req.m_Type0;
				if (t != null && !t.IsAbstract && go.GetComponent(t) == null)
				{
					AddComponent(go, t);
				}
			}
			Component c = Create(type);
			c.owner = go;
			go.components.Add(c);
			if (holdDepth > 0)
			{
				c.born = false;
				pending.Add(c);
			}
			else
			{
				Refresh(c);
			}
			return c;
		}

		/// <summary>A script without a constructor that takes no arguments is made without running one (its base
		/// classes' constructors still run), as Unity makes it.</summary>
		static Component Create(Type type)
		{
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			ConstructorInfo ctor = type.GetConstructor(any, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				return (Component)ctor.Invoke(null);
			}
			object o = RuntimeHelpers.GetUninitializedObject(type);
			for (Type t = type.BaseType; ctor == null; t = t.BaseType)
			{
				ctor = t.GetConstructor(any, null, Type.EmptyTypes, null);
			}
			ctor.Invoke(o, null);
			return (Component)o;
		}

		/// <summary>Holds back Awake/OnEnable of components added until the matching EndHold.</summary>
		internal static void BeginHold()
		{
			holdDepth++;
		}

		internal static void EndHold()
		{
			if (--holdDepth > 0)
			{
				return;
			}
			Component[] list = pending.ToArray();
			pending.Clear();
			foreach (Component c in list)
			{
				c.born = true;
			}
			foreach (Component c in list)
			{
				if (!c.destroyed && !c.awoken && c.owner.activeInHierarchy)
				{
					c.awoken = true;
					Messages.Call(c, "Awake", null, false);
				}
			}
			foreach (Component c in list)
			{
				Refresh(c);
			}
		}

		/// <summary>Brings a component's Awake/OnEnable/OnDisable in line with its object's active state.</summary>
		internal static void Refresh(Component c)
		{
			if (!c.born || c.destroyed || c.owner == null || c is Transform)
			{
				return;
			}
			if (!c.awoken && c.owner.activeInHierarchy)
			{
				c.awoken = true;
				Messages.Call(c, "Awake", null, false);
				if (c.destroyed)
				{
					return;
				}
			}
			bool active = c.owner.activeInHierarchy;
			bool should = active && (!(c is Behaviour) || ((Behaviour)c).enabled);
			if (should && !c.enabledState)
			{
				c.enabledState = true;
				Messages.Call(c, "OnEnable", null, false);
			}
			else if (!should && c.enabledState)
			{
				c.enabledState = false;
				Messages.Call(c, "OnDisable", null, false);
			}
			if (!active && c is MonoBehaviour)
			{
				Coroutines.Stop((MonoBehaviour)c, x => true);
			}
		}

		internal static void RefreshHierarchy(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants())
			{
				foreach (Component c in t.gameObject.components.ToArray())
				{
					Refresh(c);
				}
			}
		}

		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!c.destroyed && c is MonoBehaviour && Messages.Call(c, methodName, value, true))
				{
					found = true;
				}
			}
			return found;
		}

		// ---- destruction

		internal static void QueueDestroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
			{
				destroyQueue.Add(obj);
			}
		}

		static void ProcessDestroys()
		{
			Object[] due = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object obj in due)
			{
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<Transform> all = new List<Transform>(go.transform.SelfAndDescendants());
				// As Unity does, the whole hierarchy is disabled before anything in it is destroyed.
				foreach (Transform t in all)
				{
					foreach (Component c in t.gameObject.components.ToArray())
					{
						if (c.enabledState && !c.destroyed)
						{
							c.enabledState = false;
							Messages.Call(c, "OnDisable", null, false);
						}
					}
				}
				foreach (Transform t in all)
				{
					foreach (Component c in t.gameObject.components.ToArray())
					{
						DestroyComponent(c);
					}
				}
				Transform parent = go.transform.parent;
				if (!ReferenceEquals(parent, null))
				{
					parent.children.Remove(go.transform);
				}
				foreach (Transform t in all)
				{
					t.gameObject.destroyed = true;
					live.Remove(t.gameObject);
				}
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform)
			{
				Debug.LogError("Destroying a Transform is not allowed; destroy its GameObject instead.");
				return;
			}
			if (comp != null)
			{
				DestroyComponent(comp);
				comp.owner.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			if (c.enabledState)
			{
				c.enabledState = false;
				Messages.Call(c, "OnDisable", null, false);
			}
			if (c is MonoBehaviour)
			{
				Coroutines.Stop((MonoBehaviour)c, x => true);
			}
			if (c.awoken)
			{
				Messages.Call(c, "OnDestroy", null, false);
			}
			c.destroyed = true;
			pending.Remove(c);
		}

		// ---- scenes

		internal static void QueueLoad(string name, bool additive, AsyncOperation op)
		{
			loadQueue.Add(Tuple.Create(name, additive, op));
		}

		static void ProcessLoads()
		{
			while (loadQueue.Count > 0)
			{
				Tuple<string, bool, AsyncOperation> e = loadQueue[0];
				loadQueue.RemoveAt(0);
				LoadScene(e.Item1, e.Item2);
				e.Item3.done = true;
			}
		}

		static void LoadScene(string name, bool additive)
		{
			if (SceneBuilder == null)
			{
				Debug.Log("Application.LoadLevel(\"" + name + "\"): no scene builder, nothing loaded");
				return;
			}
			// When the builder does not know the scene, the old roots are already destroyed and
			// the name is recorded. Unity logs the error and leaves the loaded scene as it was.
			if (!additive)
			{
				foreach (GameObject root in new List<GameObject>(RootObjects))
				{
					if (!root.dontDestroyOnLoad)
					{
						DestroyNow(root);
					}
				}
				scenes.Clear();
				Application.loadedLevelName = name;
			}
			scenes.Add(name);
			bool ok = false;
			BeginHold();
			try
			{
				ok = SceneBuilder(name);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			finally
			{
				EndHold();
			}
			if (!ok)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: the scene builder does not know it");
			}
		}

		internal static GameObject ResourcePrefab(string path)
		{
			GameObject go;
			if (resourcePrefabs.TryGetValue(path, out go) && go != null)
			{
				return go;
			}
			go = ResourcePrefabBuilder != null ? ResourcePrefabBuilder(path) : null;
			if (go != null)
			{
				RegisterResourcePrefab(path, go);
			}
			return go;
		}
	}

	/// <summary>The main thread's task scheduler: tasks queued to it run when the frame loop drains it.</summary>
	internal sealed class MainThread : TaskScheduler
	{
		static readonly MainThread scheduler = new MainThread();
		readonly Queue<Task> queue = new Queue<Task>();
		static int mainThreadId;

		internal static void Run(Action action)
		{
			// Inside a frame TaskScheduler.Current is this scheduler, so ContinueWith or
			// Task.Factory.StartNew without a scheduler runs on the frame loop. In Unity the
			// current scheduler is the default one, so those run on the thread pool.
			if (TaskScheduler.Current == scheduler)
			{
				action();
				return;
			}
			mainThreadId = Environment.CurrentManagedThreadId;
			Task t = new Task(action);
			t.RunSynchronously(scheduler);
			if (t.IsFaulted)
			{
				ExceptionDispatchInfo.Capture(t.Exception.InnerException).Throw();
			}
		}

		internal static void Drain()
		{
			while (true)
			{
				Task t;
				lock (scheduler.queue)
				{
					if (scheduler.queue.Count == 0)
					{
						return;
					}
					t = scheduler.queue.Dequeue();
				}
				scheduler.TryExecuteTask(t);
			}
		}

		internal static void Clear()
		{
			lock (scheduler.queue)
			{
				scheduler.queue.Clear();
			}
		}

		protected override void QueueTask(Task task)
		{
			lock (this.queue)
			{
				this.queue.Enqueue(task);
			}
		}

		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			return Environment.CurrentManagedThreadId == mainThreadId && this.TryExecuteTask(task);
		}

		protected override IEnumerable<Task> GetScheduledTasks()
		{
			lock (this.queue)
			{
				return this.queue.ToArray();
			}
		}
	}

	/// <summary>Finds and calls Unity's messages (Awake, Update, OnClick...) by name on any visibility, cached per type.</summary>
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Candidates(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!cache.TryGetValue(type, out byName))
			{
				cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
							&& !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() && x.GetParameters().Length == m.GetParameters().Length))
						{
							list.Add(m);
						}
					}
				}
				byName[name] = found = list.ToArray();
			}
			return found;
		}

		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo[] c = Candidates(type, name);
			return c.Length > 0 ? c[0] : null;
		}

		/// <summary>Calls the message; returns whether the component has it. Exceptions are logged, as Unity does.</summary>
		internal static bool Call(Component target, string name, object arg, bool hasArg)
		{
			MethodInfo[] candidates = Candidates(target.GetType(), name);
			if (candidates.Length == 0)
			{
				return false;
			}
			MethodInfo chosen = null;
			foreach (MethodInfo m in candidates)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
				{
					chosen = m;
					break;
				}
				if (ps.Length == 0 && chosen == null)
				{
					chosen = m;
				}
			}
			if (chosen == null)
			{
				return false;
			}
			try
			{
				object result = chosen.Invoke(target, chosen.GetParameters().Length == 0 ? null : new object[] { arg });
				if (result is IEnumerator && target is MonoBehaviour)
				{
					((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}
	}
}
