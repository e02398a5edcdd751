// Stand-in for what Unity's player gives the scripts (Input, GUI, GUILayout, GUISkin, PlayerPrefs, Time, Screen,
// Debug, Application): only the members that the game's scripts and the example call. The host (the example, the
// tests) sets the input for the next frame; the GUI writes the screen as text into Engine.screen.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public enum KeyCode { Escape }
	
	public static class Input {
		// Held until the host lets go; the others last one frame.
		public static readonly HashSet<string> held = new HashSet<string>();
		public static readonly HashSet<string> released = new HashSet<string>();
		public static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		
		public static bool GetButton(string buttonName) {
			return held.Contains(buttonName);
		}
		
		public static bool GetButtonUp(string buttonName) {
			return released.Contains(buttonName);
		}
		
		public static bool GetKeyDown(KeyCode key) {
			return pressed.Contains(key);
		}
		
		public static float GetAxis(string axisName) {
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}
	}
	
	public class GUIStyle {
		public string name;
	}
	
	public class GUISkin : Object {
		public GUIStyle[] customStyles;
		
		public GUIStyle GetStyle(string styleName) {
			return System.Array.Find(customStyles, style => style.name == styleName);
		}
	}
	
	public static class GUI {
		public static GUISkin skin;
		public static Color color = Color.white;
		
		public static void DrawTexture(Rect position, Texture image) {
			Engine.screen.Add("texture " + image.name + " " + position + " " + color);
		}
		
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) {
			DrawTexture(position, image);
		}
		
		public static void Label(Rect position, string text, GUIStyle style) {
			Engine.screen.Add("label \"" + text + "\" " + position + " " + color);
		}
	}
	
	public static class GUILayout {
		// The button label that the host clicks in the next frame.
		public static string clicked;
		
		public static void Label(string text) {
			Engine.screen.Add("label \"" + text + "\" " + GUI.color);
		}
		
		public static void Label(string text, GUIStyle style) {
			Label(text);
		}
		
		public static bool Button(string text) {
			Engine.screen.Add("button \"" + text + "\"");
			return text == clicked;
		}
		
		public static void BeginArea(Rect screenRect) {
		}
		
		public static void EndArea() {
		}
	}
	
	// Strings saved to a file in the working directory, so they outlive the run.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		
		static Dictionary<string, string> Load() {
			Dictionary<string, string> prefs = new Dictionary<string, string>();
			if (File.Exists(file)) {
				foreach (string line in File.ReadAllLines(file)) {
					int tab = line.IndexOf('\t');
					prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			}
			return prefs;
		}
		
		public static string GetString(string key) {
			string value;
			return Load().TryGetValue(key, out value) ? value : "";
		}
		
		public static void SetString(string key, string value) {
			Dictionary<string, string> prefs = Load();
			prefs[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pref in prefs) {
				lines.Add(pref.Key + "\t" + pref.Value);
			}
			File.WriteAllLines(file, lines);
		}
	}
	
	public static class Time {
		public static float deltaTime;
	}
	
	public static class Screen {
		public static int width = 1024;
		public static int height = 768;
		public static bool showCursor = true;
		public static bool lockCursor;
	}
	
	public static class Debug {
		public static void Log(object message) {
			System.Console.WriteLine(message);
		}
	}
	
	public static class Application {
		// The host ends the program after this frame.
		public static void Quit() {
			Engine.quit = true;
		}
	}
}
