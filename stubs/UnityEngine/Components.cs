// Stand-in for Unity's built-in components and assets (Renderer, Material, Texture, ParticleSystem, Rigidbody,
// Collider, AudioSource, AudioClip): only the members that the game's scripts and the example call. Nothing is drawn
// or heard: the example prints them as text.
namespace UnityEngine {
	public class Texture : Object {
	}
	
	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		internal Renderer user;
		
		public Material() {
		}
		
		public Material(Material source) {
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
		
		// One tint stands for every colour property of the shader.
		public void SetColor(string propertyName, Color value) {
			color = value;
		}
	}
	
	public class Renderer : Component {
		protected Material shared;
		
		// As in Unity, the first read makes this renderer's own copy, so clones never share a colour.
		public Material material {
			get {
				if (shared.user != this) {
					shared = new Material(shared) { user = this };
				}
				return shared;
			}
			set { shared = value; }
		}
	}
	
	public class ParticleSystem : Component {
		public Color startColor = Color.white;
	}
	
	public enum ForceMode { Impulse }
	
	public class Rigidbody : Component {
		public float mass = 1;
		public Vector3 velocity;
		
		public void AddForce(Vector3 force, ForceMode mode) {
			velocity = velocity + force * (1 / mass);
		}
	}
	
	// A box of this size around its object's position.
	public class Collider : Component {
		public Vector3 size;
	}
	
	public class Collision {
		public GameObject gameObject;
	}
	
	public class AudioClip : Object {
	}
	
	// The sound, in text: prints the clip's name.
	public class AudioSource : Component {
		public void PlayOneShot(AudioClip clip) {
			System.Console.WriteLine("sound " + clip.name);
		}
	}
}
