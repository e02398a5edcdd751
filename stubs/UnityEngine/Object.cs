// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform):
// only the members that the game's scripts and the example call. Unity itself can't run here.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		
		internal virtual bool destroyed { get { return false; } }
		
		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		
		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}
		
		public override bool Equals(object other) {
			return this == other as Object;
		}
		
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		
		// Copies a GameObject with its children and components and makes the copy live.
		public static Object Instantiate(Object original) {
			// Only a GameObject works here: a component fails the cast, unlike Unity, which clones
			// the component's object and returns the matching component of the copy.
			GameObject copy = ((GameObject)original).Copy();
			copy.name = original.name + "(Clone)";
			Engine.roots.Add(copy);
			return copy;
		}
		
		// At the end of the frame when the delay runs out, OnDestroy runs and the object leaves the hierarchy.
		public static void Destroy(Object obj, float t = 0f) {
			// A component fails the cast here, unlike Unity, which removes just that component
			// from its object.
			Engine.destroys[(GameObject)obj] = t;
		}
	}
	
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool dead;
		public readonly Transform transform;
		
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
		}
		
		internal override bool destroyed { get { return dead; } }
		
		public GameObject gameObject { get { return this; } }
		
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		
		public T GetComponent<T>() {
			foreach (Component component in components) {
				if (component is T) {
					return (T)(object)component;
				}
			}
			return default(T);
		}
		
		// Finds a live object by name anywhere in the hierarchy.
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.Live()) {
				if (go.name == name) {
					return go;
				}
			}
			return null;
		}
		
		internal GameObject Copy() {
			GameObject copy = new GameObject(name);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			foreach (Component component in components) {
				if (!(component is Transform)) {
					copy.components.Add(component.CopyTo(copy));
				}
			}
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild(i).gameObject.Copy().transform.SetParent(copy.transform);
			}
			return copy;
		}
	}
	
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		
		internal override bool destroyed { get { return gameObject.dead; } }
		
		public Transform transform { get { return gameObject.transform; } }
		
		public Renderer renderer { get { return gameObject.renderer; } }
		
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		
		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
		
		// Plain serializable classes (such as CharacterMotor's settings) are copied by value, as Unity's serializer
		// does, so clones never share them.
		internal Component CopyTo(GameObject owner) {
			// Every field, private ones included, keeps the original's value, and arrays and lists
			// stay shared between clones. Unity instead copies serialized fields, arrays and lists
			// included, and leaves unserialized fields at their initial values.
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				object value = field.GetValue(this);
				System.Type type = value == null ? null : value.GetType();
				if (type != null && type.IsClass && type.IsSerializable && !type.IsArray && type.Assembly != typeof(object).Assembly && !(value is Object)) {
					field.SetValue(copy, typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null));
				}
			}
			return copy;
		}
	}
	
	public class Behaviour : Component {
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Behaviour {
		internal bool started;
		
		// Messages are found by name, private methods included, as Unity does.
		internal void Send(string message, params object[] args) {
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) {
				// The result is dropped, so a Start or other message that returns IEnumerator
				// never runs its body here, unlike Unity, which runs it as a coroutine.
				method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}
	}
	
	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		protected Transform parentTransform;
		protected readonly List<Transform> children = new List<Transform>();
		
		// Setting the parent keeps the world position and rotation; null makes a live object a root.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				bool live = Engine.roots.Contains(root.gameObject);
				SetParent(value);
				if (value == null && live) {
					Engine.roots.Add(gameObject);
				}
				position = pos;
				rotation = rot;
			}
		}
		
		internal Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		
		internal void SetParent(Transform value) {
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			} else {
				Engine.roots.Remove(gameObject);
			}
			parentTransform = value;
			if (value != null) {
				value.children.Add(this);
			}
		}
		
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}
		
		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set {
				float n = (float)System.Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
				value = new Quaternion(value.x / n, value.y / n, value.z / n, value.w / n);
				localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
			}
		}
		
		public int childCount { get { return children.Count; } }
		
		public Transform GetChild(int index) {
			return children[index];
		}
		
		/// <summary>
		/// Only a direct child with the exact name matches, unlike Unity, which also accepts a path
		/// such as a/b.
		/// </summary>
		public Transform FindChild(string name) {
			return children.Find(child => child.gameObject.name == name);
		}
		
		public void DetachChildren() {
			while (children.Count > 0) {
				children[0].parent = null;
			}
		}
		
		public void Rotate(float xAngle, float yAngle, float zAngle) {
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
		
		public void Rotate(Vector3 axis, float angle) {
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}
	}
}
