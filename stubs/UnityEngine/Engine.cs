// Stand-in for the Unity player loop, which the host (the example, the tests) drives: one call runs one frame.
// Not a Unity API; Unity itself can't run here.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Engine {
		// The live objects at the top of the hierarchy. Prefabs and placeholders are never here.
		public static readonly List<GameObject> roots = new List<GameObject>();
		// What the last OnGUI pass drew, a line a draw.
		public static readonly List<string> screen = new List<string>();
		public static bool quit;
		internal static readonly Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();
		
		public static void Reset() {
			roots.Clear();
			screen.Clear();
			destroys.Clear();
			Input.held.Clear();
			quit = false;
		}
		
		// Every live object, each before its children.
		public static List<GameObject> Live() {
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in roots) {
				AddTree(root.transform, all);
			}
			return all;
		}
		
		static void AddTree(Transform t, List<GameObject> all) {
			all.Add(t.gameObject);
			for (int i = 0; i < t.childCount; i++) {
				AddTree(t.GetChild(i), all);
			}
		}
		
		// Start for behaviours not yet started, the physics step, Update, OnGUI, then the destroys that fall due.
		// Objects created during the frame start in the next one.
		public static void Frame(float seconds) {
			Time.deltaTime = seconds;
			List<GameObject> live = Live();
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject go in live) {
				scripts.AddRange(go.components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c));
			}
			foreach (MonoBehaviour script in scripts) {
				if (script.enabled && !script.started) {
					script.started = true;
					script.Send("Start");
				}
			}
			Physics(live, seconds);
			foreach (MonoBehaviour script in scripts) {
				if (script.enabled && script.started) {
					script.Send("Update");
				}
			}
			screen.Clear();
			GUI.color = Color.white;
			foreach (MonoBehaviour script in scripts) {
				if (script.enabled && script.started) {
					script.Send("OnGUI");
				}
			}
			Input.released.Clear();
			Input.pressed.Clear();
			Input.axes.Clear();
			GUILayout.clicked = null;
			foreach (GameObject go in new List<GameObject>(destroys.Keys)) {
				destroys[go] -= seconds;
				if (destroys[go] <= 0) {
					destroys.Remove(go);
					Kill(go);
				}
			}
		}
		
		static void Kill(GameObject go) {
			if (go.dead) {
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			AddTree(go.transform, tree);
			foreach (GameObject part in tree) {
				part.components.ForEach(c => (c as MonoBehaviour)?.Send("OnDestroy"));
			}
			go.transform.SetParent(null);
			tree.ForEach(part => part.dead = true);
		}
		
		// Each body falls and moves; the first collider of another object that its path reaches stops it and
		// gets it OnCollisionEnter. Colliders are boxes of their size around their object's position.
		static void Physics(List<GameObject> live, float seconds) {
			List<Collider> colliders = live.ConvertAll(go => go.GetComponent<Collider>()).FindAll(c => c != null);
			foreach (GameObject go in live) {
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body == null) {
					continue;
				}
				body.velocity.y -= 9.81f * seconds;
				Vector3 from = go.transform.position;
				Vector3 path = body.velocity * seconds;
				int steps = (int)System.Math.Ceiling(path.magnitude / 0.1f);
				for (int i = 1; i <= steps; i++) {
					go.transform.position = from + path * ((float)i / steps);
					Collider hit = colliders.Find(c => c.gameObject != go && Touches(c, go.transform.position));
					if (hit != null) {
						body.velocity = new Vector3(0, 0, 0);
						go.components.ForEach(c => (c as MonoBehaviour)?.Send("OnCollisionEnter", new Collision { gameObject = hit.gameObject }));
						break;
					}
				}
			}
		}
		
		static bool Touches(Collider collider, Vector3 point) {
			Vector3 d = point - collider.transform.position;
			Vector3 size = collider.size;
			return System.Math.Abs(d.x) <= size.x / 2 && System.Math.Abs(d.y) <= size.y / 2 && System.Math.Abs(d.z) <= size.z / 2;
		}
	}
}
