// Stand-in for the Unity engine (UnityEngine): not Unity's code; just enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objName = "";
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objName; }
		internal virtual void SetName(string value) { objName = value; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		internal Object CloneAsset() { var o = (Object)MemberwiseClone(); o.objName = objName + "(Clone)"; return o; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }
		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.First(g =>
			{
				var found = g as T;
				foreach (var c in g.components)
					if (found == null && c is T && (!(c is Behaviour) || ((Behaviour)c).isEnabled))
						found = (T)(Object)c;
				return found;
			});
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var g in Engine.SceneObjects())
			{
				var go = g as T;
				if (go != null)
					list.Add(go);
				foreach (var c in g.components)
				{
					var b = c as Behaviour;
					var t = c as T;
					if (t != null && (b == null || b.isEnabled))
						list.Add(t);
				}
			}
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		internal override string GetName() { return go != null ? go.name : base.GetName(); }
		internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		// copies the engine state of a component of the same type (Instantiate)
		internal virtual void CopyFrom(Component src, Dictionary<Object, Object> map) { }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) { isEnabled = ((Behaviour)src).isEnabled; }
	}

	// Engine callbacks (Awake, OnEnable, Start, Update, ...) are found by reflection, as Unity does.
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			Engine.CopyFields(src, this, typeof(MonoBehaviour), map, 0);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool active = true, keep, asset;

		public GameObject() : this("New Game Object", true) { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var t in components)
				AddComponent(t);
		}
		internal GameObject(string name, bool register)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (register)
				Engine.roots.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (tr.parentT == null ? !asset : tr.parentT.go.activeInHierarchy); } }
		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components)
				if (c is T)
					list.Add((T)(object)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			var all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var objects = new List<GameObject>();
			Engine.Collect(this, objects, true);
			var list = new List<T>();
			foreach (var g in objects)
				if (includeInactive || g.activeInHierarchy)
					foreach (var c in g.components)
						if (c is T)
							list.Add((T)(object)c);
			return list.ToArray();
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }
		public static GameObject Find(string name) { return Engine.Find(name); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

		public Vector3 TransformPoint(Vector3 point)
		{
			var v = lp + lr * Vector3.Scale(ls, point);
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (parentT != null)
				point = parentT.InverseTransformPoint(point);
			var v = Quaternion.Inverse(lr) * (point - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays) { Engine.SetParent(this, parent, worldPositionStays); }
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				Transform found = null;
				foreach (var c in t.children)
					if (c.name == part)
					{
						found = c;
						break;
					}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		/// <summary>
		/// Iterates a copy of the child list taken at this call, so children added or removed
		/// during a foreach are not seen. Unity's enumerator reads the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			var s = (Transform)src;
			lp = s.lp;
			lr = s.lr;
			ls = s.ls;
		}
	}

	public class RectTransform : Transform
	{
		Vector2 size = new Vector2(100, 100), piv = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get { return piv; } set { piv = value; } }
		/// <summary>
		/// The size is fixed at 100 by 100 (only CopyFrom changes it) and is placed by the pivot
		/// alone, so the default pivot (0.5, 0.5) gives x -50, y -50, width 100, height 100. Unity
		/// derives rect from the anchors, sizeDelta and the parent.
		/// </summary>
		public Rect rect { get { return new Rect(-piv.x * size.x, -piv.y * size.y, size.x, size.y); } }
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			var s = (RectTransform)src;
			size = s.size;
			piv = s.piv;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
