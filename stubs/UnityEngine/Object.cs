// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, Behaviour and MonoBehaviour,
// with Awake/OnEnable, SendMessage/BroadcastMessage by method name, Find, FindWithTag, Instantiate and Destroy.
// The frame loop that calls the scripts is Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }

	public class Object
	{
		string objectName;
		internal bool destroyed;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Engine.ScheduleDestroy(obj, Time.time + t); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
		// 'prepare' sees the copy before its Awake, as PUN sets up the copy's PhotonViews.
		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Action<GameObject> prepare)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject clone = Cloner.Clone(source);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (prepare != null) prepare(clone);
			clone.AwakeTree();
			if (original is Component) return clone.components[source.components.IndexOf((Component)original)];
			return clone;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isPrefab;
		public string tag = "Untagged";
		public int layer;
		readonly Transform transformValue;

		public GameObject(string name)
		{
			this.name = name;
			transformValue = new Transform();
			transformValue.gameObjectValue = this;
			components.Add(transformValue);
			Engine.objects.Add(this);
		}
		public GameObject() : this("New Game Object") { }

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); }
		}
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }

		public Component AddComponent(Type type)
		{
			// RequireComponent is not applied here: only the asked type is added, while Unity also
			// adds any component that the type's RequireComponent attributes name and the object
			// lacks.
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObjectValue = this;
			components.Add(c);
			if (!Engine.building && activeInHierarchy && c is MonoBehaviour) ((MonoBehaviour)c).Wake();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, found);
			return (Component[])found.ToArray().Clone();
		}
		void CollectInChildren(Type type, List<Component> found)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			foreach (Transform child in transformValue.children) child.gameObject.CollectInChildren(type, found);
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (!was && activeInHierarchy) AwakeTree();
			else if (was && !activeInHierarchy) Engine.StopCoroutinesIn(this);
		}

		// Awake (once) and OnEnable for the enabled behaviours below an object that has become active.
		internal void AwakeTree()
		{
			if (!activeInHierarchy || Engine.building) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) ((MonoBehaviour)c).Wake();
			foreach (Transform child in transformValue.children.ToArray()) child.gameObject.AwakeTree();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		// Like Unity, an inactive object takes no messages.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			if (!Broadcast(methodName) && options == SendMessageOptions.RequireReceiver)
				Debug.Log("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName)
		{
			if (!activeInHierarchy) return false;
			bool any = Deliver(methodName, null);
			foreach (Transform child in transformValue.children.ToArray()) any |= child.gameObject.Broadcast(methodName);
			return any;
		}
		internal bool Deliver(string methodName, object value)
		{
			bool any = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				MethodInfo m = Engine.FindMethod(b.GetType(), methodName);
				if (m == null) continue;
				any = true;
				b.Call(m, m.GetParameters().Length == 0 ? new object[0] : new object[] { value });
			}
			return any;
		}

		public static GameObject Find(string name)
		{
			// Only an exact name is matched in this stub; Unity reads a name containing '/' as a
			// path through the hierarchy.
			foreach (GameObject g in Engine.objects) if (g.name == name && g.activeInHierarchy && !g.destroyed) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag)
		{
			// A tag that no object carries, defined or not, gives null in this stub, unlike Unity,
			// which throws for a tag that is not defined in the project.
			foreach (GameObject g in Engine.objects) if (g.tag == tag && g.activeInHierarchy && !g.destroyed) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;
		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }
		public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }
		public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }
		public Animation animation { get { return gameObjectValue.animation; } }
		public AudioSource audio { get { return gameObjectValue.audio; } }
		public Collider collider { get { return gameObjectValue.collider; } }
		public Rigidbody rigidbody { get { return gameObjectValue.rigidbody; } }
		public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
		public Component[] GetComponentsInChildren(Type type) { return gameObjectValue.GetComponentsInChildren(type); }
		public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObjectValue.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObjectValue.BroadcastMessage(methodName); }
	}

	public class Transform : Component
	{
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentValue; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				if (parentValue != null) parentValue.children.Remove(this);
				parentValue = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
			}
		}
		public Transform root { get { return parentValue == null ? this : parentValue.root; } }

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.position + parentValue.rotation * localPosition; }
			set { localPosition = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			// Disabling only clears the flag here and no OnDisable is sent, while Unity calls
			// OnDisable when an enabled behaviour on an active object is disabled.
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (value && b != null && gameObject.activeInHierarchy && !Engine.building) b.Wake();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;

		// Awake once, when its object is first active; OnEnable each time it becomes enabled and active.
		internal void Wake()
		{
			if (destroyed) return;
			if (!awoken) { awoken = true; Message("Awake"); }
			if (enabled && !enabledCalled) { enabledCalled = true; Message("OnEnable"); }
		}
		internal void Message(string name)
		{
			MethodInfo m = Engine.FindMethod(GetType(), name);
			if (m != null && m.GetParameters().Length == 0) Call(m, new object[0]);
		}
		internal object Call(MethodInfo m, object[] args)
		{
			object result;
			try { result = m.Invoke(this, args); }
			catch (TargetInvocationException e) { Debug.Log("Exception in " + GetType().Name + "." + m.Name + ": " + e.InnerException); return null; }
			if (result is IEnumerator) StartCoroutine((IEnumerator)result);
			return result;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, new object[0]), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, methodName); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
	}

	// Copies a GameObject with its children and components as Instantiate does: public and [SerializeField] fields are
	// copied (serializable plain classes and arrays by value), and references into the original point at the copies.
	static class Cloner
	{
		public static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			return clone;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			bool wasBuilding = Engine.building;
			Engine.building = true;
			GameObject clone = new GameObject(source.name);
			Engine.building = wasBuilding;
			clone.tag = source.tag; clone.layer = source.layer; clone.activeSelfValue = source.activeSelfValue;
			map[source] = clone; map[source.transform] = clone.transform;
			if (parent != null) clone.transform.parent = parent;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObjectValue = clone;
				clone.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, clone.transform, map);
			return clone;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabledValue = ((Behaviour)from).enabledValue;
			for (Type t = from.GetType(); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Object).Assembly)
						if (!f.IsNotSerialized) f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			Object o = value as Object;
			if ((object)o != null) return map.ContainsKey(o) ? map[o] : o;
			Array a = value as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Copy(item, map));
				return copy;
			}
			if (value.GetType().IsSerializable && value.GetType().Assembly != typeof(object).Assembly)
			{
				object copy = value.GetType().GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(value.GetType())
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
				CopyFields(value, copy, map);
				return copy;
			}
			// Other reference types, such as a Dictionary, are handed back as they are, so
			// original and copy share one instance; Unity does not serialize such fields, so its
			// copy keeps what its own field initializers made.
			return value;
		}
	}
}
