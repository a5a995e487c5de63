// Stand-in for the Unity engine (UnityEngine): not Unity's code; just enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	// The scene, the frame loop, object lifetime and coroutines behind the Host API.
	internal static class Engine
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static string sceneName = "";
		internal static double now;
		internal static float deltaTime = 0.02f;
		internal static int frame, building;
		static bool busy;
		static string pendingScene;
		static List<Object> toDestroy = new List<Object>();
		static List<Coroutine> routines = new List<Coroutine>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static void Reset()
		{
			foreach (var g in roots.ToArray())
				MarkDestroyed(g);
			foreach (var g in prefabs.Values)
				MarkDestroyed(g);
			roots.Clear();
			prefabs.Clear();
			scenes.Clear();
			axes.Clear();
			toDestroy.Clear();
			routines.Clear();
			pendingScene = null;
			sceneName = "";
			now = 0;
			frame = 0;
			building = 0;
			busy = false;
			deltaTime = 0.02f;
			Host.mousePosition = Vector3.zero;
			Host.labels.Clear();
			Host.quit = false;
			Host.mobile = false;
			Cursor.visible = true;
			GUI.ResetState();
			Resources.ClearCache();
			PlayerPrefs.Reload();
			Social.Reset();
			SceneManagement.SceneManager.Reset();
		}

		// ---- hierarchy walks
		internal static void Collect(GameObject g, List<GameObject> list, bool all)
		{
			list.Add(g);
			foreach (var t in g.tr.children)
				if (all || t.go.active)
					Collect(t.go, list, all);
		}
		// active objects of the scene, roots in creation order, depth-first, children in sibling order
		internal static List<GameObject> SceneObjects()
		{
			var list = new List<GameObject>();
			foreach (var g in roots)
				if (g.active)
					Collect(g, list, false);
			return list;
		}
		static List<T> SceneComponents<T>() where T : Component
		{
			var list = new List<T>();
			foreach (var g in SceneObjects())
				foreach (var c in g.components)
				{
					var t = c as T;
					if (t != null)
						list.Add(t);
				}
			return list;
		}
		// the first pick along the active objects, in the same order
		internal static T First<T>(Func<GameObject, T> pick) where T : class
		{
			foreach (var g in roots)
				if (g.active)
				{
					var r = First(g, pick);
					if (r != null)
						return r;
				}
			return null;
		}
		static T First<T>(GameObject g, Func<GameObject, T> pick) where T : class
		{
			var r = pick(g);
			foreach (var t in g.tr.children)
				if (r == null && t.go.active)
					r = First(t.go, pick);
			return r;
		}
		internal static GameObject Find(string name) { return First(g => g.name == name ? g : null); }

		// ---- engine callbacks, by reflection (private ones too), cached per type
		static MethodInfo Method(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName))
				methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (byName.TryGetValue(name, out m))
				return m;
			var args = name == "OnApplicationPause" ? new[] { typeof(bool) } : Type.EmptyTypes;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
			return byName[name] = m;
		}
		internal static void Call(MonoBehaviour mb, string name, params object[] args)
		{
			var m = Method(mb.GetType(), name);
			if (m == null)
				return;
			try
			{
				var result = m.Invoke(mb, args.Length == 0 ? null : args);
				var routine = result as IEnumerator;
				if (routine != null)
					StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
		static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.isEnabled && mb.go.activeInHierarchy; }

		static void AwakeEnable(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (!mb.onEnabled && Alive(mb))
			{
				mb.onEnabled = true;
				Call(mb, "OnEnable");
			}
		}
		// A behaviour whose object leaves the hierarchy or is destroyed: its coroutines stop, OnDisable if it was enabled
		static void Disable(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			if (mb.onEnabled)
			{
				mb.onEnabled = false;
				Call(mb, "OnDisable");
			}
		}
		// Awake/OnEnable (and AudioSource.playOnAwake) for an object that became active in the hierarchy
		internal static void Activate(GameObject g)
		{
			if (building > 0 || !g.activeInHierarchy)
				return;
			var list = new List<GameObject>();
			Collect(g, list, false);
			foreach (var o in list)
				foreach (var c in o.components.ToArray())
				{
					if (c.destroyed || !o.activeInHierarchy)
						continue;
					var mb = c as MonoBehaviour;
					if (mb != null)
						AwakeEnable(mb);
					var a = c as AudioSource;
					if (a != null)
						a.OnActivate();
				}
		}
		internal static void Deactivate(GameObject g)
		{
			var list = new List<GameObject>();
			list.Add(g);
			foreach (var t in g.tr.children)
				if (t.go.active)
					Collect(t.go, list, false);
			foreach (var o in list)
				foreach (var c in o.components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb != null)
						Disable(mb);
					var a = c as AudioSource;
					if (a != null)
						a.OnDeactivate();
				}
		}
		// the objects created while a scene was built (and any not yet awoken)
		static void AwakePending()
		{
			if (building > 0)
				return;
			foreach (var g in SceneObjects())
				foreach (var c in g.components.ToArray())
				{
					if (c.destroyed || !g.activeInHierarchy)
						continue;
					var mb = c as MonoBehaviour;
					if (mb != null && (!mb.awoken || (mb.isEnabled && !mb.onEnabled)))
						AwakeEnable(mb);
					var a = c as AudioSource;
					if (a != null && !a.activated)
						a.OnActivate();
				}
		}
		internal static void SetActive(GameObject g, bool value)
		{
			if (g.active == value)
				return;
			bool was = g.activeInHierarchy;
			g.active = value;
			bool now = g.activeInHierarchy;
			if (was && !now)
				Deactivate(g);
			else if (!was && now)
				Activate(g);
		}
		internal static void EnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb != null && b.go != null)
			{
				if (!b.isEnabled && mb.onEnabled)
				{
					mb.onEnabled = false;
					Call(mb, "OnDisable");
				}
				else if (b.isEnabled && mb.awoken && building == 0 && !mb.onEnabled && Alive(mb))
				{
					mb.onEnabled = true;
					Call(mb, "OnEnable");
				}
			}
			var a = b as AudioSource;
			if (a != null && !b.isEnabled)
				a.OnDeactivate();
		}
		internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(t.parentT, parent))
				return;
			var g = t.go;
			bool was = g.activeInHierarchy;
			var wp = t.position;
			var wr = t.rotation;
			var ws = t.lossyScale;
			if (t.parentT != null)
				t.parentT.children.Remove(t);
			else
				roots.Remove(g);
			t.parentT = parent;
			if (parent != null)
				parent.children.Add(t);
			else if (!g.asset)
				roots.Add(g);
			if (worldPositionStays)
			{
				if (parent != null)
				{
					var ps = parent.lossyScale;
					ws = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
				}
				t.ls = ws;
				t.rotation = wr;
				t.position = wp;
			}
			bool now = g.activeInHierarchy;
			if (was && !now)
				Deactivate(g);
			else if (!was && now)
				Activate(g);
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (type == typeof(Transform))
				return g.tr;
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			if (c is Transform)
			{
				ReplaceTransform(g, (Transform)c);
				return c;
			}
			g.components.Add(c);
			if (c is TextMesh && g.GetComponent<MeshRenderer>() == null)
				AddComponent(g, typeof(MeshRenderer));
			var pc = c as PolygonCollider2D;
			if (pc != null)
				pc.InitShape();
			var mb = c as MonoBehaviour;
			if (mb != null && building == 0 && g.activeInHierarchy)
				AwakeEnable(mb);
			var a = c as AudioSource;
			if (a != null && building == 0 && g.activeInHierarchy)
				a.OnActivate();
			return c;
		}
		// RectTransform takes the place of the Transform
		static void ReplaceTransform(GameObject g, Transform t)
		{
			var old = g.tr;
			t.go = g;
			t.lp = old.lp;
			t.lr = old.lr;
			t.ls = old.ls;
			t.parentT = old.parentT;
			t.children = old.children;
			foreach (var c in t.children)
				c.parentT = t;
			if (old.parentT != null)
				old.parentT.children[old.parentT.children.IndexOf(old)] = t;
			g.components[0] = t;
			g.tr = t;
			old.destroyed = true;
		}

		// ---- destroy (deferred to the end of the frame), scenes
		internal static void Destroy(Object obj)
		{
			if (obj != null && !toDestroy.Contains(obj))
				toDestroy.Add(obj);
		}
		internal static void DontDestroyOnLoad(Object target)
		{
			var c = target as Component;
			var g = c != null ? c.go : target as GameObject;
			// This keeps the root of whatever object is passed; Unity's DontDestroyOnLoad works
			// only for root objects and components on them.
			if (g != null)
				g.tr.root.go.keep = true;
		}
		static void MarkDestroyed(GameObject g)
		{
			var list = new List<GameObject>();
			Collect(g, list, true);
			foreach (var o in list)
			{
				o.destroyed = true;
				foreach (var c in o.components)
				{
					c.destroyed = true;
					var mb = c as MonoBehaviour;
					if (mb != null)
						StopCoroutines(mb);
				}
			}
		}
		static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			var g = obj as GameObject;
			if (g != null)
			{
				if (g.activeInHierarchy)
					Deactivate(g);
				var list = new List<GameObject>();
				Collect(g, list, true);
				foreach (var o in list)
					foreach (var c in o.components.ToArray())
					{
						var mb = c as MonoBehaviour;
						if (mb != null && mb.awoken && !mb.destroyed)
							Call(mb, "OnDestroy");
					}
				if (g.tr.parentT != null)
					g.tr.parentT.children.Remove(g.tr);
				else
					roots.Remove(g);
				MarkDestroyed(g);
				return;
			}
			var comp = obj as Component;
			if (comp is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted.");
				return;
			}
			if (comp != null)
			{
				var mb = comp as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					if (mb.awoken)
						Call(mb, "OnDestroy");
				}
				if (comp.go != null)
					comp.go.components.Remove(comp);
			}
			obj.destroyed = true;
		}
		internal static void LoadScene(string name)
		{
			// Called outside a frame, this builds the scene at once; called during a frame, while
			// busy is set, the scene is built at the end of that frame by LoadPendingScenes.
			// Unity's SceneManager.LoadScene finishes loading in the next frame instead.
			pendingScene = name;
			if (busy)
				return;
			busy = true;
			try
			{
				LoadPendingScenes();
			}
			finally
			{
				busy = false;
			}
		}
		static void LoadPendingScenes()
		{
			while (pendingScene != null)
			{
				var name = pendingScene;
				pendingScene = null;
				Action build;
				if (!scenes.TryGetValue(name, out build))
				{
					Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
					continue;
				}
				foreach (var g in roots.ToArray())
					if (!g.keep)
						DestroyNow(g);
				sceneName = name;
				building++;
				try
				{
					build();
				}
				finally
				{
					building--;
				}
				AwakePending();
				SceneManagement.SceneManager.Loaded(name);
			}
		}
		internal static void RegisterPrefab(string path, GameObject prefab)
		{
			bool was = prefab.activeInHierarchy;
			if (prefab.tr.parentT != null)
			{
				prefab.tr.parentT.children.Remove(prefab.tr);
				prefab.tr.parentT = null;
			}
			roots.Remove(prefab);
			prefab.asset = true;
			if (was)
				Deactivate(prefab);
			prefabs[path] = prefab;
		}

		// ---- Instantiate: a deep clone of the whole GameObject hierarchy
		internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var comp = original as Component;
			var src = comp != null ? comp.go : original as GameObject;
			if (src == null)
			{
				var mat = original as Material;
				return mat != null ? new Material(mat) { name = mat.name + "(Clone)" } : original.CloneAsset();
			}
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map)
			{
				var c = pair.Key as Component;
				if (c != null)
					((Component)pair.Value).CopyFrom(c, map);
			}
			if (parent != null)
			{
				copy.tr.parentT = parent;
				parent.children.Add(copy.tr);
			}
			else
			{
				roots.Add(copy);
				copy.tr.lp = src.tr.position;
				copy.tr.lr = src.tr.rotation;
				copy.tr.ls = src.tr.lossyScale;
			}
			if (placed)
			{
				copy.tr.position = position;
				copy.tr.rotation = rotation;
			}
			Activate(copy);
			return comp != null ? map[comp] : copy;
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name, false);
			g.active = src.active;
			map[src] = g;
			if (src.tr.GetType() != typeof(Transform))
				ReplaceTransform(g, (Transform)Activator.CreateInstance(src.tr.GetType(), true));
			map[src.tr] = g.tr;
			foreach (var c in src.components)
			{
				if (c is Transform)
					continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (var t in src.tr.children)
			{
				var child = CloneTree(t.go, map);
				child.tr.parentT = g.tr;
				g.tr.children.Add(child.tr);
			}
			return g;
		}
		// fields copied as Unity's serialization does: public and [SerializeField] ones
		internal static void CopyFields(object src, object dst, Type stop, Dictionary<Object, Object> map, int depth)
		{
			for (var t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || Attribute.IsDefined(f, typeof(SerializeField))) || !Serialized(f.FieldType))
						continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
				}
		}
		static bool Serialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType)
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serialized(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsSerializable && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}
		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			var o = v as Object;
			if (o != null)
			{
				Object r;
				return map.TryGetValue(o, out r) ? r : o;
			}
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string)
				return v;
			var a = v as Array;
			if (a != null)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CloneValue(a.GetValue(i), map, depth), i);
				return n;
			}
			var l = v as IList;
			if (l != null)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in l)
					n.Add(CloneValue(e, map, depth));
				return n;
			}
			if (depth > 7)
				return null;
			if (t.IsValueType)
			{
				if (!t.IsSerializable || t.Namespace == "UnityEngine")
					return v;
				var box = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(v);
				CopyFields(v, box, typeof(object), map, depth + 1);
				return box;
			}
			var copy = Activator.CreateInstance(t, true);
			CopyFields(v, copy, typeof(object), map, depth + 1);
			return copy;
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (mb.go == null || mb.destroyed || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine();
			c.owner = mb;
			c.first = routine;
			c.stack.Push(routine);
			routines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			while (c.stack.Count > 0)
			{
				var e = c.stack.Peek();
				bool moved;
				try
				{
					moved = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					moved = false;
					c.stack.Clear();
				}
				if (c.done)
					return;
				if (!moved)
				{
					if (c.stack.Count > 0)
						c.stack.Pop();
					continue;
				}
				var y = e.Current;
				var nested = y as IEnumerator;
				if (nested != null)
				{
					c.stack.Push(nested);
					continue;
				}
				c.frame = frame + 1;
				c.wake = 0;
				c.waitFor = y as Coroutine;
				var w = y as WaitForSeconds;
				if (w != null)
					c.wake = now + w.seconds - 1e-5;
				c.endOfFrame = y is WaitForEndOfFrame;
				return;
			}
			Stop(c);
		}
		static void Stop(Coroutine c)
		{
			c.done = true;
			routines.Remove(c);
		}
		internal static void StopCoroutine(Coroutine c)
		{
			if (c != null)
				Stop(c);
		}
		internal static void StopCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			foreach (var c in routines.ToArray())
				if (ReferenceEquals(c.owner, mb) && c.first == routine)
					Stop(c);
		}
		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (var c in routines.ToArray())
				if (ReferenceEquals(c.owner, mb))
					Stop(c);
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in routines.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
				{
					Stop(c);
					continue;
				}
				if (endOfFrame)
				{
					if (c.endOfFrame)
					{
						c.endOfFrame = false;
						Step(c);
					}
				}
				else if (!c.endOfFrame && frame >= c.frame && now >= c.wake && (c.waitFor == null || c.waitFor.done))
					Step(c);
			}
		}

		// ---- the frame
		static List<MonoBehaviour> Behaviours() { return SceneComponents<MonoBehaviour>(); }
		static void CallAll(string name)
		{
			foreach (var mb in Behaviours())
				if (mb.started && Alive(mb))
					Call(mb, name);
		}
		internal static void Frame(float dt)
		{
			bool wasBusy = busy;
			busy = true;
			frame++;
			deltaTime = dt;
			try
			{
				AwakePending();
				for (bool any = true; any; )
				{
					any = false;
					foreach (var mb in Behaviours())
						if (!mb.started && mb.awoken && Alive(mb))
						{
							mb.started = any = true;
							Call(mb, "Start");
						}
				}
				// This stub never calls FixedUpdate, which Unity calls on its fixed timestep
				// before Update.
				CallAll("Update");
				RunCoroutines(false);
				CallAll("LateUpdate");
				Host.labels.Clear();
				// OnGUI runs once per frame here, while Unity calls it once per GUI event, several
				// times a frame.
				CallAll("OnGUI");
				RunCoroutines(true);
				while (toDestroy.Count > 0)
				{
					var list = toDestroy.ToArray();
					toDestroy.Clear();
					foreach (var o in list)
						DestroyNow(o);
				}
				LoadPendingScenes();
				now += dt;
				foreach (var a in SceneComponents<AudioSource>())
					a.Advance(dt);
			}
			finally
			{
				busy = wasBusy;
			}
		}
		internal static void Pointer(EventTriggerType type)
		{
			// Every EventTrigger in the scene gets the event, with no raycast, and receives a
			// plain BaseEventData; Unity's event system sends pointer events only to the object
			// under the pointer, with a PointerEventData.
			foreach (var t in Object.FindObjectsOfType<EventTrigger>())
				foreach (var e in t.triggers.ToArray())
					if (e.eventID == type && e.callback != null)
					{
						try
						{
							e.callback.Invoke(new BaseEventData());
						}
						catch (Exception ex)
						{
							Debug.LogException(ex);
						}
					}
		}
		internal static void SetPause(bool paused)
		{
			foreach (var mb in Behaviours())
				if (!mb.destroyed)
					Call(mb, "OnApplicationPause", paused);
		}
	}
}
