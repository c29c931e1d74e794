// A stand-in for the Unity engine: objects with Unity's "fake null", game objects, components,
// behaviours and the transform hierarchy, with Instantiate cloning whole hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Game objects register with the host when created, and a destroyed flag makes any object
	/// compare equal to null. Instantiate clones in three passes: CloneTree copies the game objects
	/// and transforms, Copy duplicates the other components, and Remap points public fields that
	/// referred into the original tree at their copies. The clones are then registered and
	/// activated.
	/// </summary>
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class Object
	{
		string objectName;
		// Set once the object is destroyed: from then on it compares equal to null.
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// Unity treats a destroyed object as equal to null in Equals too; here this is plain
		/// reference equality, so only == and the bool conversion see destruction.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Destruction happens at the end of the frame.
		public static void Destroy(Object obj) { if (!IsNull(obj)) Host.destroyQueue.Add(obj); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject clone = CloneTree(root, null, map, made);
			clone.name = root.name + "(Clone)";
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			List<Component> copies = new List<Component>();
			foreach (GameObject g in made)
				foreach (Component c in ((GameObject)map[g]).components.ToArray())
					if (!(c is Transform) && !c.destroyed)
					{
						Component copy = c.Copy();
						map[c] = copy;
						copies.Add(copy);
						g.Attach(copy);
					}
			foreach (GameObject g in made) map.Remove(g);
			foreach (Component c in copies) c.Remap(map);
			foreach (GameObject g in made) Host.Register(g);
			foreach (Component c in copies) Host.Activate(c);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject g = new GameObject(source.name, false);
			g.tag = source.tag;
			g.layer = source.layer;
			g.activeSelf = source.activeSelf;
			Transform s = source.transform, t = g.transform;
			t.SetParentRaw(parent);
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			map[source] = g;
			map[s] = t;
			map[g] = source;
			made.Add(g);
			foreach (Transform child in s.children.ToArray())
				if (!child.gameObject.destroyed) CloneTree(child.gameObject, t, map, made);
			return g;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject g in Host.objects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is T t && !c.destroyed) return t;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject g in Host.objects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is T t && !c.destroyed) found.Add(t);
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform ownTransform;
		// False for prefabs: assets outside the scene that are never updated or found.
		internal bool inScene;
		public string tag = "Untagged";
		public int layer;
		internal bool activeSelf = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			ownTransform = new Transform();
			Attach(ownTransform);
			if (register) Host.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = ownTransform; !(t is null); t = t.parentTransform)
					if (!t.gameObject.activeSelf) return false;
				return true;
			}
		}

		public bool active { get { return activeSelf; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			Host.ActiveChanged(this);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (c is Collider col) Host.colliders.Add(col);
			if (c is Camera cam) Host.cameras.Add(cam);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (inScene) Host.Activate(c);
			return c;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() { return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray(); }

		// Calls the named method on every behaviour of an active object, with or without the value.
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed)
				{
					MethodInfo m = Host.FindMethod(c.GetType(), methodName);
					// A behaviour without the method is skipped silently, even when no behaviour
					// has it; Unity's default SendMessage logs an error when there is no receiver.
					if (m == null) continue;
					ParameterInfo[] ps = m.GetParameters();
					object arg = value;
					if (ps.Length == 1 && arg is GameObject g && typeof(Component).IsAssignableFrom(ps[0].ParameterType))
						arg = g.GetComponent(ps[0].ParameterType);
					Host.Invoke(mb, m, ps.Length == 0 ? null : new[] { arg });
				}
		}

		/// <summary>
		/// This matches the name only, while Unity also accepts a '/'-separated path here.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Host.objects)
				if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in Host.objects)
				if (!g.destroyed && g.tag == tag && g.activeInHierarchy) found.Add(g);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public T GetComponentInChildren<T>()
		{
			foreach (T t in Search<T>(transform)) return t;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return new List<T>(Search<T>(transform)).ToArray(); }

		// Depth first, skipping inactive objects as Unity's child searches do.
		static IEnumerable<T> Search<T>(Transform t)
		{
			if (!t.gameObject.activeInHierarchy) yield break;
			foreach (Component c in t.gameObject.components.ToArray())
				if (c is T found && !c.destroyed) yield return found;
			foreach (Transform child in t.children.ToArray())
				foreach (T found in Search<T>(child)) yield return found;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		// A copy for Instantiate; components that hold per-instance state give themselves fresh state.
		internal virtual Component Copy() { Component c = (Component)MemberwiseClone(); c.owner = null; return c; }
		internal virtual void Remap(Dictionary<Object, Object> map) { }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Unity's ToString gives the name and type, but this override, like Transform's, prints
		/// state instead.
		/// </summary>
		public override string ToString() { return "enabled=" + enabled; }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal object waitingFor;
		internal float resumeAt;
		internal long steppedAt, steppedFrame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;
		// Update, FixedUpdate, LateUpdate and OnAnimatorIK, bound once.
		internal Action[] hooks;

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName);
			// A name that is not found leaves m null, so this line throws; Unity logs that the
			// coroutine could not be started.
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			Coroutine co = new Coroutine { owner = this, methodName = methodName, routine = routine };
			Host.coroutines.Add(co);
			Host.Step(co);
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Host.coroutines)
				if (co.owner == this && co.methodName == methodName) co.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Host.coroutines)
				if (ReferenceEquals(co.owner, this)) co.done = true;
		}

		public static void print(object message) { Debug.Log(message); }

		// Unity copies the serialized (public) fields; private fields keep their initializers.
		internal override Component Copy()
		{
			MonoBehaviour c = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
			c.enabled = enabled;
			foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				f.SetValue(c, f.GetValue(this));
			return c;
		}

		internal override void Remap(Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				f.SetValue(this, RemapValue(f.GetValue(this), map));
		}

		static object RemapValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(RemapValue(item, map));
				return copy;
			}
			return v;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() { }

		internal void SetParentRaw(Transform p)
		{
			if (!(parentTransform is null)) parentTransform.children.Remove(this);
			parentTransform = p;
			if (!(p is null)) p.children.Add(this);
		}

		// Reparenting keeps the world pose.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// As in Unity, a transform cannot become a child of itself or of its descendants.
				for (Transform t = value; !IsNull(t); t = t.parentTransform)
					if (t == this) { Debug.Log("Cannot make " + name + " a child of itself or of its descendants"); return; }
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				SetParentRaw(IsNull(value) ? null : value);
				position = pos;
				rotation = rot;
				Vector3 ps = parentTransform is null ? Vector3.one : parentTransform.lossyScale;
				localScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
			}
		}

		static float Divide(float a, float b) { return Math.Abs(b) < 1e-9f ? 0 : a / b; }

		public Vector3 position
		{
			get { return TransformPoint(Vector3.zero); }
			set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale { get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(up, value) * rotation; }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentTransform is null ? local : parentTransform.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = (parentTransform is null ? p : parentTransform.InverseTransformPoint(p)) - localPosition;
			q = Quaternion.Inverse(localRotation) * q;
			return new Vector3(Divide(q.x, localScale.x), Divide(q.y, localScale.y), Divide(q.z, localScale.z));
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentTransform is null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position = position + (relativeTo == Space.Self ? rotation * translation : translation);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// A path of child names separated by '/', inactive children included.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part && !c.gameObject.destroyed);
				if (t == null) return null;
			}
			return t;
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// Reads by index, as Unity's enumerator does, so reparenting during a loop does not throw.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}

		public override string ToString() { return "position=" + position + " rotation=" + rotation + " localScale=" + localScale; }
	}
}
