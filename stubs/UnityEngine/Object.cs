// Stand-in for UnityEngine's scene graph: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with names, tags, "/" paths, children, active state and components by type name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object tests false, as in Unity.
		public static implicit operator bool (Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static Object Instantiate (Object original) { return UnityPlayer.Instantiate((GameObject)original, null); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = UnityPlayer.Instantiate((GameObject)original, go => {
				go.transform.position = position;
				go.transform.rotation = rotation;
			});
			return clone;
		}

		// Takes effect at the end of the frame.
		public static void Destroy (Object o) { if (o != null) UnityPlayer.destroyQueue.Add(o); }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Func<GameObject> prefab;
		internal bool activeSelf = true;
		readonly Transform ownTransform;

		public string tag = "Untagged";

		public GameObject (string name) : this(name, true) {}

		internal GameObject (string name, bool inScene) {
			this.name = name;
			ownTransform = (Transform)Attach(new Transform());
			if (inScene) UnityPlayer.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Light light { get { return (Light)GetComponent(typeof(Light)); } }

		public Component GetComponent (string type) {
			return components.Find(c => c.GetType().Name == type);
		}

		public Component GetComponent (Type type) {
			return components.Find(c => type.IsInstanceOfType(c));
		}

		public Component[] GetComponents (Type type) {
			return components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
		}

		public Component AddComponent (Type type) {
			Component c = Attach((Component)Activator.CreateInstance(type));
			UnityPlayer.AwakeNew();
			return c;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		Component Attach (Component c) {
			c.gameObject = this;
			components.Add(c);
			MonoBehaviour script = c as MonoBehaviour;
			if (script != null) {
				UnityPlayer.scripts.Add(script);
				UnityPlayer.toAwake.Add(script);
			}
			return c;
		}

		public void SetActiveRecursively (bool state) {
			activeSelf = state;
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
		}

		// A path "A/B" finds an active B whose parent is named A.
		public static GameObject Find (string path) {
			string[] names = path.Split('/');
			return UnityPlayer.objects.Find(go => {
				if (!go.activeInHierarchy) return false;
				Transform t = go.transform;
				for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
					if (t == null || t.name != names[i]) return false;
				return true;
			});
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return UnityPlayer.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public GUIText guiText { get { return (GUIText)gameObject.GetComponent(typeof(GUIText)); } }
		public Animation animation { get { return (Animation)gameObject.GetComponent(typeof(Animation)); } }

		public Component GetComponent (string type) { return gameObject.GetComponent(type); }
		public Component[] GetComponents (Type type) { return gameObject.GetComponents(type); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public static void print (object message) { Console.Error.WriteLine(message); }
	}

	public sealed class Transform : Component, IEnumerable {
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? new Vector3(1, 1, 1) : value.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		Vector3 TransformPoint (Vector3 p) {
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 v = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRotation) * (v - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public void Rotate (Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// Finds a child by name or by a "/" path below this one, active or not.
		public Transform Find (string path) {
			Transform t = this;
			foreach (string n in path.Split('/')) {
				t = t.children.Find(c => c.name == n);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator () { return children.ToArray().GetEnumerator(); }
	}
}
