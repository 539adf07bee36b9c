// Stand-in for UnityEngine (Unity is not rebuilt): time, screen, mouse input, saved prefs, resources, log and application.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Time {
		internal static int s_frame;
		/// <summary>
		/// A fixed 1/30 second per frame, whereas Unity measures the real frame time.
		/// </summary>
		public static float deltaTime { get { return 1 / 30f; } }
		public static float time { get { return s_frame / 30f; } }
	}

	public static class Screen {
		public static int sleepTimeout;
		/// <summary>
		/// The screen is fixed at 480 by 720, while Unity reports the real display.
		/// </summary>
		public static int width { get { return 480; } }
		public static int height { get { return 720; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	// the mouse only; the input script presses it at game points
	public static class Input {
		internal static bool s_held, s_down, s_up;
		internal static Vector3 s_pos;

		/// <summary>
		/// No touches are ever reported, and GetTouch returns an empty Touch for any index, where
		/// Unity throws.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { return new Touch(); }
		public static Vector3 mousePosition { get { return s_pos; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }

		internal static void press(float x, float y, bool held) {
			s_pos = new Vector3(x + Screen.width / 2, y + Screen.height / 2, 0);
			s_down = held && !s_held;
			s_up = !held && s_held;
			s_held = held;
		}
	}

	// kept in the file that PLAYERPREFS names (PlayerPrefs.txt by default): a KEY=VALUE line each
	public static class PlayerPrefs {
		static Dictionary<string, string> s_data;

		static string path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; } }
		static Dictionary<string, string> data {
			get {
				if (s_data == null) {
					s_data = new Dictionary<string, string>();
					if (File.Exists(path)) {
						foreach (string line in File.ReadAllLines(path)) {
							int eq = line.IndexOf('=');
							if (eq > 0) s_data[line.Substring(0, eq)] = line.Substring(eq + 1);
						}
					}
				}
				return s_data;
			}
		}

		public static bool HasKey(string key) { return data.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) {
			return (data.TryGetValue(key, out string v) && int.TryParse(v, out int i)) ? i : defaultValue;
		}
		public static void SetInt(string key, int value) { data[key] = value.ToString(); }
		public static string GetString(string key, string defaultValue = "") {
			return data.TryGetValue(key, out string v) ? v : defaultValue;
		}
		public static void SetString(string key, string value) { data[key] = value; }
		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in data) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(path, lines);
		}
	}

	public class TextAsset : Object {
		public string text;
		public TextAsset(string text) { this.text = text; }
	}

	// the output's Resources/ folder: NAME.txt is a TextAsset, Prefab/NAME.prefab a template;
	// a sprite or sound with no file is a blank placeholder named as asked
	public static class Resources {
		public static Object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".txt")) return new TextAsset(File.ReadAllText(file + ".txt")) { name = path };
			if (File.Exists(file + ".prefab")) return new GameObject(Path.GetFileName(path), File.ReadAllLines(file + ".prefab"));
			return null;
		}
		/// <summary>
		/// The type is ignored, while Unity returns only an asset of that type.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) { return Load(path); }
		public static T Load<T>(string path) where T : Object {
			// Never null for these two types, unlike Unity, which gives null when the path has no
			// asset.
			if (typeof(T) == typeof(Sprite)) return new Sprite { name = path } as T;
			if (typeof(T) == typeof(AudioClip)) return new AudioClip { name = path } as T;
			return Load(path) as T;
		}
		public static void UnloadUnusedAssets() {}
	}

	public static class Debug {
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	// no network here: a request is done at once and gives a blank texture
	public class WWW {
		public WWW(string url) {}
		public bool isDone { get { return true; } }
		public Texture2D texture { get { return new Texture2D(64, 64); } }
	}
}
