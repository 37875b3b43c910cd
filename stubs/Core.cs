/*
 * Stand-in for the UnityEngine core, not the engine itself: objects and their null/destroyed
 * semantics, game objects, components, transforms, behaviours with their messages, Invoke and
 * coroutines, the frame loop, time, scenes and debug output. The host (the example program or a
 * test) builds scenes in code, registers them with Application.RegisterScene and drives frames
 * with Engine.Step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : System.Attribute
	{
	}

	public class Object
	{
		private static int nextId = 1;
		private int id = nextId++;
		private string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return id; }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode() { return id; }

		/// <summary>
		/// The text is the name plus the bare type name here, such as "Player (GameObject)", while
		/// Unity writes the namespace-qualified type, such as "Player (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null, null);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>
		/// Marks the object for removal at the end of the frame in which t seconds have passed.
		/// </summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			// The flag goes on the root of the hierarchy even when target sits below it, so the
			// whole root is kept on load; Unity keeps only root objects, and for a child object it
			// logs a warning and keeps nothing.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		/// <summary>
		/// Every live component of the type on an active game object, or every active game object.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		internal void NewId() { id = nextId++; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		private bool selfActive = true;
		private Transform tr;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			this.components.Add(tr);
			Engine.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (value == selfActive) return;
			bool before = activeInHierarchy;
			selfActive = value;
			if (before != activeInHierarchy) Engine.ActivationChanged(this, !before);
		}

		public bool CompareTag(string t) { return tag == t; }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.go = this;
			Engine.SetSerializedDefaults(c, 0);
			components.Add(c);
			if (activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		/// <summary>
		/// This object's components and its descendants', depth first, skipping inactive objects
		/// unless includeInactive.
		/// </summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(GetComponents(type));
			foreach (Transform child in tr.children.ToArray())
				child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		public T GetComponentInParent<T>()
		{
			// The climb from this object to the root looks at inactive objects too and can return
			// their components; Unity returns only components found on active game objects.
			for (Transform t = tr; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>
		/// Calls the named method on every MonoBehaviour of this object, enabled or not, as long as
		/// the object is active. A method with one parameter gets value.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && Engine.Call(c, methodName, value, true))
						received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			// The options argument is never read: this object and all its descendants are always
			// sent the message with DontRequireReceiver, so nothing is logged when no script
			// receives it, whereas Unity logs an error in that case under RequireReceiver.
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in tr.children.ToArray())
				child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// An active object by name, or by a path such as "Parent/Child" from a root object.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (path.Length == 1 ? go.name == name : go.tr.parent == null && go.name == path[0])
				{
					if (path.Length == 1) return go;
					Transform t = go.tr.Find(name.Substring(path[0].Length + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// There is no table of defined tags, so any string is compared as it stands and an
			// unknown tag just gives an empty array; Unity throws a UnityException for a tag that
			// is not defined in its tag manager.
			return Engine.objects.FindAll(go => !go.destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return go.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public bool CompareTag(string t) { return go.tag == t; }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { go.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { go.BroadcastMessage(methodName, value, options); }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public Camera camera { get { return go.camera; } }
		public AudioSource audio { get { return go.audio; } }
		public Light light { get { return go.light; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		/// <summary>
		/// Engine work of built-in components (animation, navigation), run each frame after Update
		/// while the object is active and, for a Behaviour, enabled.
		/// </summary>
		internal virtual void EngineUpdate() { }

		/// <summary>
		/// Called when the component is added to an active object or its object becomes active.
		/// </summary>
		internal virtual void EngineAwake() { }

		/// <summary>
		/// Called when the component or its object is destroyed.
		/// </summary>
		internal virtual void EngineDestroy() { }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (go != null && go.activeInHierarchy && awoken && !destroyed)
					Engine.Call(this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}

		public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }

		internal bool awoken;
		internal bool started;
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is only ever 0 or 1 here, jumping to 1 when the queued load runs at the start
		/// of the next frame; Unity reports intermediate values while the scene loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// Nothing in this stub reads this flag, so the scene is built and isDone set even when it
		/// is false; in Unity false holds activation back, leaving isDone false until the flag is
		/// set to true again.
		/// </summary>
		public bool allowSceneActivation = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeTime;
		internal int resumeFrame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		private class Invocation
		{
			public string method;
			public float time;
			public float repeat;
		}

		private List<Invocation> invocations = new List<Invocation>();
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invocations.Add(new Invocation { method = methodName, time = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke() { invocations.Clear(); }

		public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }

		public bool IsInvoking() { return invocations.Count > 0; }

		public bool IsInvoking(string methodName) { return invocations.Exists(i => i.method == methodName); }

		internal void RunInvocations()
		{
			foreach (Invocation i in invocations.ToArray())
			{
				if (destroyed || !invocations.Contains(i) || Time.time < i.time) continue;
				if (i.repeat > 0f) i.time += i.repeat;
				else invocations.Remove(i);
				// When the script has no method of that name, Call returns false and nothing is
				// logged; Unity logs an error that the invoked method could not be called.
				Engine.Call(this, i.method, null, false);
			}
		}

		/// <summary>
		/// Runs the routine at once up to its first yield, then resumes it from the frame loop.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// The routine is started and run up to its first yield even when the game object is
			// inactive; Unity refuses to start a coroutine on an inactive object and logs an
			// error.
			Coroutine co = new Coroutine { owner = this };
			co.stack.Push(routine);
			coroutines.Add(co);
			Engine.Advance(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			// A name that matches no method leaves m null, so the next line throws a
			// NullReferenceException; Unity instead logs an error that the coroutine could not be
			// started.
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : new object[0];
			Coroutine co = StartCoroutine((IEnumerator)m.Invoke(this, args));
			co.methodName = methodName;
			return co;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.stack.Count > 0 && co.stack.ToArray()[co.stack.Count - 1] == routine) Engine.Stop(co);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.methodName == methodName) Engine.Stop(co);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.Stop(routine); }

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray()) Engine.Stop(co);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		internal static float levelLoadTime;
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogError(object message, Object context) { Write(message, LogType.Error); }

		private static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, type);
		}

		// Lines and rays are drawn in the scene view only; with no view they draw nothing.
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		private static readonly List<KeyValuePair<int, bool>> pendingLoads = new List<KeyValuePair<int, bool>>();
		private static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		public static event LogCallback logMessageReceived;

		public static string productName = "";
		public static string companyName = "";

		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; }
		public static int levelCount { get { return scenes.Count; } }
		public static bool isLoadingLevel { get { return pendingLoads.Count > 0; } }

		/// <summary>
		/// Set by Quit; the host ends its frame loop when it sees it.
		/// </summary>
		public static bool isQuitRequested { get; private set; }

		/// <summary>
		/// The last address given to OpenURL. There is no browser to open it in.
		/// </summary>
		public static string openedURL { get; private set; }

		/// <summary>
		/// Registers a scene for the host: build creates its objects. Returns its level index.
		/// </summary>
		public static int RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
			return scenes.Count - 1;
		}

		public static void Quit() { isQuitRequested = true; }

		public static void OpenURL(string url) { openedURL = url; }

		public static void LoadLevel(int index) { Queue(index, false); }
		public static void LoadLevel(string name) { Queue(IndexOf(name), false); }
		public static void LoadLevelAdditive(int index) { Queue(index, true); }
		public static void LoadLevelAdditive(string name) { Queue(IndexOf(name), true); }
		public static AsyncOperation LoadLevelAsync(int index) { return Queue(index, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Queue(index, true); }

		private static int IndexOf(string name) { return scenes.FindIndex(s => s.Key == name); }

		/// <summary>
		/// Loads happen at the start of the next frame, as the engine does them.
		/// </summary>
		private static AsyncOperation Queue(int index, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Level " + index + " is not registered");
				return op;
			}
			pendingLoads.Add(new KeyValuePair<int, bool>(index, additive));
			pendingOps.Add(op);
			return op;
		}

		internal static void RunPendingLoads()
		{
			while (pendingLoads.Count > 0)
			{
				KeyValuePair<int, bool> load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				if (!load.Value) Engine.UnloadScene();
				loadedLevel = load.Key;
				loadedLevelName = scenes[load.Key].Key;
				Time.levelLoadTime = Time.time;
				scenes[load.Key].Value();
				foreach (MonoBehaviour m in Object.FindObjectsOfType<MonoBehaviour>()) Engine.Call(m, "OnLevelWasLoaded", load.Key, true);
				pendingOps[0].isDone = true;
				pendingOps.RemoveAt(0);
			}
		}

		internal static void RaiseLog(string text, LogType type)
		{
			// The stack trace passed to listeners is always empty here; Unity fills it according
			// to its stack-trace logging settings.
			if (logMessageReceived != null) logMessageReceived(text, "", type);
		}

		internal static void Reset()
		{
			scenes.Clear();
			pendingLoads.Clear();
			pendingOps.Clear();
			loadedLevel = 0;
			loadedLevelName = null;
			isQuitRequested = false;
			openedURL = null;
			logMessageReceived = null;
		}
	}

	/// <summary>
	/// The host's side of the engine: the frame loop and a reset between runs.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static float fixedTime;

		/// <summary>
		/// Runs one frame of dt unscaled seconds: pending level loads, FixedUpdate and
		/// physics, Update, Invoke and coroutines, built-in components, LateUpdate, OnGUI, end of
		/// frame coroutines and the destroys that are due.
		/// </summary>
		public static void Step(float dt)
		{
			Application.RunPendingLoads();
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			// Real time is only the sum of the dt values given to Step, so it does not follow the
			// wall clock as Unity's realtimeSinceStartup does; Step(0.02f) called 50 times reads 1
			// second however long the calls took.
			Time.realtimeSinceStartup += dt;

			// Physics steps of fixedDeltaTime catch up with game time: none, one or several a frame,
			// with deltaTime reading fixedDeltaTime meanwhile.
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
			{
				// Nothing caps how many fixed steps one frame may run, so a dt of 1 second gives
				// 50 steps at the default 0.02; Unity limits the catch-up with
				// Time.maximumDeltaTime. Time.time also keeps the frame's value during
				// FixedUpdate, where Unity returns the fixed-step time.
				Time.deltaTime = Time.fixedDeltaTime;
				Phase("FixedUpdate");
				Resume(c => c.waitFor is WaitForFixedUpdate);
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = dt * Time.timeScale;
			Phase("Update");
			foreach (MonoBehaviour m in Live<MonoBehaviour>(false)) m.RunInvocations();
			// Only null, WaitForSeconds, a Coroutine and an AsyncOperation are resumed here,
			// beside the fixed-update and end-of-frame waits, so a coroutine that yields any other
			// value, such as 0, never runs again; Unity treats an unknown yielded value as waiting
			// one frame.
			Resume(c => c.waitFor == null ? Time.frameCount >= c.resumeFrame
				: c.waitFor is WaitForSeconds ? Time.time >= c.resumeTime
				: c.waitFor is Coroutine ? ((Coroutine)c.waitFor).done
				: c.waitFor is AsyncOperation && ((AsyncOperation)c.waitFor).isDone);
			foreach (Component c in Live<Component>(true)) c.EngineUpdate();
			Phase("LateUpdate");
			GUI.BeginFrame();
			Phase("OnGUI");
			Resume(c => c.waitFor is WaitForEndOfFrame);

			foreach (KeyValuePair<Object, float> d in pendingDestroy.ToArray())
				if (d.Value <= Time.time)
				{
					pendingDestroy.Remove(d);
					DestroyNow(d.Key);
				}
			Input.EndFrame();
			Time.frameCount++;
		}

		/// <summary>
		/// Calls Start on the enabled behaviours that have not had it yet, then the named message
		/// on every started one, so that no update method runs before Start, even for a behaviour
		/// enabled or added earlier in the frame.
		/// </summary>
		private static void Phase(string name)
		{
			foreach (Behaviour b in Live<Behaviour>(true))
				if (!b.started && b.awoken)
				{
					b.started = true;
					Call(b, "Start", null, false);
				}
			foreach (Behaviour b in Live<Behaviour>(true))
				if (b.started) Call(b, name, null, false);
		}

		public static void Step() { Step(0.02f); }

		public static void Run(int frames, float dt)
		{
			for (int i = 0; i < frames && !Application.isQuitRequested; i++) Step(dt);
		}

		/// <summary>
		/// Destroys every object and clears scenes, time and input, for a fresh run.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			pendingDestroy.Clear();
			Application.Reset();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			fixedTime = 0f;
			Input.Reset();
			GUI.Reset();
		}

		/// <summary>
		/// Live components of type T on active objects; when enabledOnly, Behaviours must also be
		/// enabled. Taken as a snapshot so that scripts may add or destroy objects meanwhile.
		/// </summary>
		private static List<T> Live<T>(bool enabledOnly) where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					T t = c as T;
					if (t == null || c.destroyed) continue;
					Behaviour b = c as Behaviour;
					if (enabledOnly && b != null && !b.enabled) continue;
					list.Add(t);
				}
			}
			return list;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethod)
					{
						m = candidate;
						break;
					}
			methods[key] = m;
			return m;
		}

		/// <summary>
		/// Calls a script's message method if it has one; a returned IEnumerator runs as a
		/// coroutine, as the engine does for Start and the trigger messages.
		/// </summary>
		internal static bool Call(Component c, string name, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null || c.destroyed) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? new object[0] : new object[] { arg };
			object result;
			try
			{
				result = m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				if (Propagate) throw;
				return true;
			}
			if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			return true;
		}

		/// <summary>
		/// When true (the default) an exception thrown by a script stops the frame loop and reaches
		/// the host; when false it is logged and the frame goes on, as in the engine.
		/// </summary>
		public static bool Propagate = true;

		internal static void Awaken(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.awoken) return;
			if (b != null) b.awoken = true;
			c.EngineAwake();
			if (c is MonoBehaviour)
			{
				Call(c, "Awake", null, false);
				if (b.enabled && !c.destroyed) Call(c, "OnEnable", null, false);
			}
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				Behaviour b = c as Behaviour;
				if (nowActive)
				{
					if (b == null || !b.awoken) Awaken(c);
					else if (b.enabled) Call(c, "OnEnable", null, false);
				}
				else if (b != null && b.awoken)
				{
					if (b.enabled) Call(c, "OnDisable", null, false);
					if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform)) DestroyNow(c);
				go.destroyed = true;
				go.transform.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			Component comp = (Component)obj;
			// Destroying a Transform here destroys its whole game object, with children; Unity
			// refuses to destroy a Transform component, logs an error and leaves the object alone.
			if (comp is Transform && !comp.gameObject.destroyed)
			{
				DestroyNow(comp.gameObject);
				return;
			}
			Behaviour b = comp as Behaviour;
			if (b != null && b.awoken && b.enabled && comp.gameObject.activeInHierarchy) Call(comp, "OnDisable", null, false);
			if (b != null && b.awoken) Call(comp, "OnDestroy", null, false);
			comp.EngineDestroy();
			if (comp is MonoBehaviour) ((MonoBehaviour)comp).StopAllCoroutines();
			comp.destroyed = true;
			if (!(comp is Transform)) comp.gameObject.components.Remove(comp);
		}

		internal static void UnloadScene()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.transform.root.gameObject.keepOnLoad) DestroyNow(go);
			pendingDestroy.RemoveAll(d => d.Key.destroyed);
		}

		internal static void Advance(Coroutine co)
		{
			while (!co.done && co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				if (!top.MoveNext())
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.waitFor = y;
				co.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds) co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			Stop(co);
		}

		internal static void Stop(Coroutine co)
		{
			co.done = true;
			co.owner.coroutines.Remove(co);
		}

		private static void Resume(Predicate<Coroutine> ready)
		{
			foreach (MonoBehaviour m in Live<MonoBehaviour>(false))
				foreach (Coroutine co in m.coroutines.ToArray())
					if (!co.done && ready(co))
						Advance(co);
		}

		/// <summary>
		/// Gives null serialized fields the value the engine's deserialization would: "" for
		/// strings, empty arrays and lists, and new instances of [Serializable] classes.
		/// </summary>
		internal static void SetSerializedDefaults(object target, int depth)
		{
			if (depth > 7) return;
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null)) continue;
					if (f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					object value = null;
					if (ft == typeof(string)) value = "";
					else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
					else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						value = Activator.CreateInstance(ft);
						SetSerializedDefaults(value, depth + 1);
					}
					if (value != null) f.SetValue(target, value);
				}
		}

		/// <summary>
		/// Copies a game object with its children and components, or the game object of a
		/// component, pointing references inside the copied hierarchy at the copies.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			Component comp = original as Component;
			GameObject source = comp != null ? comp.gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyHierarchy(source, null, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Value is Component) RemapFields(pair.Value, map, 0);
			copy.transform.SetParent(null, false);
			copy.transform.localPosition = position.HasValue ? position.Value : source.transform.position;
			copy.transform.localRotation = rotation.HasValue ? rotation.Value : source.transform.rotation;
			copy.name = source.name + "(Clone)";
			if (copy.activeInHierarchy) ActivationChanged(copy, true);
			return comp != null ? (Object)map[comp] : copy;
		}

		private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = (GameObject)source.ShallowCopy();
			copy.NewId();
			map[source] = copy;
			typeof(GameObject).GetField("components", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, new List<Component>());
			copy.keepOnLoad = false;
			objects.Add(copy);
			foreach (Component c in source.components)
			{
				// MemberwiseClone copies every field, private and non-serialized ones included,
				// and RemapFields later repoints references into the copied hierarchy; Unity's
				// Instantiate carries over only serialized fields, and all other fields start from
				// their initial values.
				Component cc = (Component)c.ShallowCopy();
				cc.NewId();
				cc.go = copy;
				Behaviour b = cc as Behaviour;
				if (b != null)
				{
					b.awoken = false;
					b.started = false;
				}
				MonoBehaviour m = cc as MonoBehaviour;
				if (m != null)
				{
					m.coroutines = new List<Coroutine>();
					typeof(MonoBehaviour).GetField("invocations", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m, Activator.CreateInstance(typeof(MonoBehaviour).GetField("invocations", BindingFlags.Instance | BindingFlags.NonPublic).FieldType));
				}
				copy.components.Add(cc);
				map[c] = cc;
			}
			Transform tr = (Transform)map[source.transform];
			typeof(GameObject).GetField("tr", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, tr);
			tr.children = new List<Transform>();
			tr.parentTransform = parent;
			if (parent != null) parent.children.Add(tr);
			foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, tr, map);
			return copy;
		}

		private static void RemapFields(object target, Dictionary<object, object> map, int depth)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.DeclaringType == typeof(Transform) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
					object value = f.GetValue(target);
					if (value != null) f.SetValue(target, CopyValue(value, map, depth));
				}
		}

		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			Type type = value.GetType();
			if (value is Object || type.IsPrimitive || value is string || type.IsEnum || type.IsValueType || value is Delegate || depth > 7) return value;
			if (value is Array)
			{
				Array copy = (Array)((Array)value).Clone();
				for (int i = 0; i < copy.Length; i++)
					if (copy.GetValue(i) != null) copy.SetValue(CopyValue(copy.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(item == null ? null : CopyValue(item, map, depth + 1));
				return copy;
			}
			if (type.IsSerializable && !(value is IEnumerable))
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				map[value] = copy;
				RemapFields(copy, map, depth + 1);
				return copy;
			}
			return value;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		internal Transform parentTransform;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = go.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			if (wasActive != go.activeInHierarchy) Engine.ActivationChanged(go, !wasActive);
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		/// <summary>
		/// A child by name, or a descendant by a path such as "Child/Grandchild".
		/// </summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
					if (child.name == part)
					{
						next = child;
						break;
					}
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentTransform)
				if (t == parent) return true;
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray()) child.SetParent(null, true);
		}
	}
}
