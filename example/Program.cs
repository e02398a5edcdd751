// The start outside Unity: builds the scene that Unity's scene file would hold, with blank placeholders named for the
// art they stand for, then plays it from typed commands, one a line (see README.md), in frames of 1/60 s.
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Example {
	/// <summary>
	/// One fixed step for every frame the example runs. Run turns seconds into whole frames of this
	/// length, so wait 0.5 runs 30 frames.
	/// </summary>
	const float frame = 1f / 60;
	
	// The portrait layers, as GameHUD indexes them. The character parts that show the same reuse their names.
	static readonly string[] portraits = {
		"skinWhiteMale", "skinBrownMale", "skinBlackMale", "skinWhiteFemale", "skinBrownFemale", "skinBlackFemale",
		"clothesMale", "clothesFemale",
		"hairMale1", "hairMale2", "hairMale3", "hairMale4", "hairFemale1", "hairFemale2", "hairFemale3", "hairFemale4",
		"moustache", "beard", "accessoryFemale1", "accessoryFemale2",
		"glasses", "sunglasses", "eyePatch",
		"heartShot", "heartMatched", "heartCouple",
	};
	
	public static void Main() {
		Build();
		// One frame runs before any command is read, so every live behaviour has had its Start
		// before the first command's input arrives.
		Engine.Frame(frame);
		string line;
		// Reading stops at the end of input or once Application.Quit has set Engine.quit.
		while (!Engine.quit && (line = System.Console.ReadLine()) != null) {
			Do(line);
		}
	}
	
	public static void Build() {
		// The previous scene is cleared first, so Build can run again. Only objects passed to Live
		// become roots. The explosion, character, arrow and icon stay out of the hierarchy, so
		// their scripts never run, and they are reached only through the references set below. The
		// camera and the arrow tip go live through the Duke they hang under.
		Engine.Reset();
		GameObject explosion = new GameObject("explosion");
		explosion.AddComponent<ParticleSystem>();
		
		GameObject character = Part("character");
		character.AddComponent<Character>().refExplo = explosion;
		character.AddComponent<CharacterMotor>();
		character.AddComponent<Collider>().size = new Vector3(1, 2, 1);
		
		GameObject arrow = new GameObject("arrow");
		arrow.AddComponent<Rigidbody>().mass = 0.05f;
		arrow.AddComponent<Collider>().size = new Vector3(0.1f, 0.1f, 0.1f);
		arrow.AddComponent<Arrow>().refExplo = explosion;
		new GameObject("trail").AddComponent<ParticleSystem>().transform.parent = arrow.transform;
		
		GameObject icon = Part("icon");
		icon.AddComponent<IconRotate>();
		
		Game game = Live("GameManager").AddComponent<Game>();
		game.texIcons = new Texture[] { new Texture { name = "iconShot" }, new Texture { name = "iconMatched" } };
		game.popupIcon = icon;
		
		CharacterFactory factory = Live("CharacterFactory").AddComponent<CharacterFactory>();
		factory.refChar = character;
		// These are slices of portraits by index: 8 and 8 give hairMale1 to hairFemale4, 6 and 2
		// the two clothes, 16 and 4 moustache to accessoryFemale2, and 20 and 3 glasses to
		// eyePatch.
		factory.hairStyles = Parts(8, 8);
		factory.clothes = Parts(6, 2);
		factory.accessories = Parts(16, 4);
		factory.glasses = Parts(20, 3);
		for (int i = 0; i < 6; i++) {
			factory.skins[i] = new Material { name = portraits[i] };
		}
		
		Live("Characters");
		// The floor's collider reaches the horizon, so every missed arrow lands.
		GameObject floor = Live("Floor");
		floor.AddComponent<Collider>().size = new Vector3(1e6f, 1, 1e6f);
		// A box of height 1 centred at -0.5 spans -1 to 0, so its top lies at height 0.
		floor.transform.position = new Vector3(0, -0.5f, 0);
		
		GameObject duke = Live("Duke");
		duke.transform.position = new Vector3(0, 1.5f, -49);
		duke.AddComponent<CharacterMotor>();
		DukeActions actions = duke.AddComponent<DukeActions>();
		actions.refArrow = arrow;
		actions.sndArrows = new AudioClip[] { new AudioClip { name = "arrow1" }, new AudioClip { name = "arrow2" }, new AudioClip { name = "arrow3" } };
		duke.AddComponent<MouseLook>();
		duke.AddComponent<AudioSource>();
		
		GameObject cam = new GameObject("Main Camera");
		cam.transform.parent = duke.transform;
		cam.transform.localPosition = new Vector3(0, 0.6f, 0);
		// The Duke's own MouseLook turns it left and right, while this one only tilts the camera,
		// so Aim's two axes act on two objects.
		cam.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
		cam.AddComponent<TimerMessages>();
		GameHUD hud = cam.AddComponent<GameHUD>();
		hud.cursor = new Texture { name = "cursor" };
		hud.logoTex = new Texture { name = "logo" };
		hud.flyTex = new Texture[] { new Texture { name = "gaugeFrame" }, new Texture { name = "gaugeFill" } };
		hud.portraitTex = System.Array.ConvertAll(portraits, name => new Texture { name = name });
		hud.skin = new GUISkin { customStyles = System.Array.ConvertAll(new[] { "timer", "scoreTitle", "score", "topScoreTitle", "topScore" }, name => new GUIStyle { name = name }) };
		
		GameObject tip = Part("DukeArrowTip");
		tip.transform.parent = cam.transform;
		tip.transform.localPosition = new Vector3(0.2f, -0.2f, 0.5f);
	}
	
	static GameObject Live(string name) {
		GameObject go = new GameObject(name);
		// Being a root is what makes an object live: Engine.Frame runs its scripts and Show prints
		// it.
		Engine.roots.Add(go);
		return go;
	}
	
	// A blank placeholder whose renderer shows the named material.
	static GameObject Part(string name) {
		GameObject go = new GameObject(name);
		go.AddComponent<Renderer>().material = new Material { name = name };
		return go;
	}
	
	static GameObject[] Parts(int first, int count) {
		return System.Array.ConvertAll(portraits[first..(first + count)], Part);
	}
	
	public static void Do(string command) {
		// The command splits at the first space only, so the argument keeps its spaces, as a
		// button label of two words needs. An empty line leaves one empty word, which reaches
		// default.
		string[] words = command.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "wait":
			Run(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "click":
			GUILayout.clicked = arg;
			Run(frame);
			break;
		case "key" when arg == "escape":
			Input.pressed.Add(KeyCode.Escape);
			Run(frame);
			break;
		case "aim":
			Aim(arg);
			break;
		case "fire":
			// Fire1 is held for one frame, then reported as released in the next, because the
			// engine clears released input after each frame. So fire takes two frames.
			Input.held.Add("Fire1");
			Run(frame);
			Input.held.Remove("Fire1");
			Input.released.Add("Fire1");
			Run(frame);
			break;
		case "scroll" when arg == "up" || arg == "down":
			Input.axes["Mouse ScrollWheel"] = arg == "up" ? 0.1f : -0.1f;
			Run(frame);
			break;
		case "jump":
			Input.held.Add("Jump");
			// Jump stays held for the given seconds, and CharacterMotor flies for as long as its
			// fuel lasts.
			Run(float.Parse(arg, CultureInfo.InvariantCulture));
			Input.held.Remove("Jump");
			break;
		case "show":
			System.Console.Write(Show());
			break;
		default:
			System.Console.WriteLine("unknown command: " + command);
			break;
		}
	}
	
	static void Run(float seconds) {
		// The span rounds to the nearest number of frames, so anything under half a frame runs
		// none. The loop stops early once the game quits.
		for (int i = 0; i < System.Math.Round(seconds / frame) && !Engine.quit; i++) {
			Engine.Frame(frame);
		}
	}
	
	// Moves the mouse for one frame by as much as turns the view onto the live object's centre.
	static void Aim(string name) {
		GameObject target = GameObject.Find(name);
		if (target == null) {
			System.Console.WriteLine("no live object " + name);
			return;
		}
		Transform cam = GameObject.Find("Main Camera").transform;
		// Yaw comes from x against z, with zero straight ahead along +z. Pitch comes from height
		// against horizontal distance, negated because a positive x angle tilts the view down.
		Vector3 d = target.transform.position - cam.position;
		Vector3 view = cam.rotation.eulerAngles;
		// For example, an offset of (1, 0, 1) from a heading of 0 gives atan2(1, 1) = 45 degrees,
		// so Mouse X is 45, which MouseLook turns as 45 degrees.
		Input.axes["Mouse X"] = Turn(view.y, System.Math.Atan2(d.x, d.z));
		// This is negated again because the camera's MouseLook turns by minus Mouse Y.
		Input.axes["Mouse Y"] = -Turn(view.x, -System.Math.Atan2(d.y, System.Math.Sqrt(d.x * d.x + d.z * d.z)));
		Run(frame);
	}
	
	static float Turn(float from, double radians) {
		// This gives the shortest signed turn: from 350 to 10 degrees gives 20, not -340.
		return Mathf.DeltaAngle(from, (float)radians * Mathf.Rad2Deg);
	}
	
	// The HUD's lines, then each live object with its position, heading and colour.
	public static string Show() {
		StringBuilder text = new StringBuilder();
		Engine.screen.ForEach(line => text.AppendLine(line));
		Engine.roots.ForEach(root => Print(root.transform, "", text));
		return text.ToString();
	}
	
	static void Print(Transform t, string indent, StringBuilder text) {
		GameObject go = t.gameObject;
		text.Append(indent + go.name + " " + t.position + " heading " + t.rotation.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture));
		if (go.renderer != null) {
			Material material = go.renderer.material;
			text.Append(" " + material.name + " " + material.color + (material.mainTexture != null ? " " + material.mainTexture.name : ""));
		}
		if (go.particleSystem != null) {
			text.Append(" " + go.particleSystem.startColor);
		}
		text.AppendLine();
		for (int i = 0; i < t.childCount; i++) {
			Print(t.GetChild(i), indent + "  ", text);
		}
	}
}
