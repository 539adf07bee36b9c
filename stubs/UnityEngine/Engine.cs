// Stand-in for the Unity player loop (Unity is not rebuilt): runs frames, reads the input script and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<Object> s_destroy = new List<Object>();
		static Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();

		// the class by name, among the assemblies loaded beside this one
		internal static Type findType(string className) {
			foreach (Assembly asm in AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly).Assemblies) {
				foreach (Type t in asm.GetTypes()) {
					if (t.Name == className && typeof(Component).IsAssignableFrom(t)) return t;
				}
			}
			throw new ArgumentException("no component class " + className);
		}

		// a MonoBehaviour message; an exception is printed as the console would show it, and the frame goes on
		static void send(Component c, string message) {
			string key = c.GetType().FullName + "." + message;
			if (!s_messages.TryGetValue(key, out MethodInfo m)) {
				m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				s_messages[key] = m;
			}
			try {
				m?.Invoke(c, null);
			}
			catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
			}
		}

		internal static void awake(Component c) {
			if (c.m_awoken) return;
			c.m_awoken = true;
			send(c, "Awake");
		}

		static void kill(Object obj) {
			if (obj.m_destroyed) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.m_children.ToArray()) kill(child.gameObject);
				foreach (Component c in go.m_comps.ToArray()) kill(c);
				go.transform.parent = null;
				s_objects.Remove(go);
			}
			else if (obj is Component c) {
				if (c.m_awoken) send(c, "OnDestroy");
				c.gameObject.m_comps.Remove(c);
			}
			obj.m_destroyed = true;
		}

		/// <summary>
		/// Sends only Start and Update, so no component gets FixedUpdate, LateUpdate, OnEnable or
		/// OnDisable, which Unity's player loop also sends.
		/// </summary>
		public static void Frame() {
			foreach (GameObject o in s_objects.ToArray()) {
				foreach (Component c in o.m_comps.ToArray()) {
					if (c.m_dying || o.m_dying || c.m_destroyed || !c.m_awoken || !o.activeInHierarchy) continue;
					if (!c.m_started) {
						c.m_started = true;
						send(c, "Start");
					}
					send(c, "Update");
				}
			}
			while (s_destroy.Count > 0) {
				Object obj = s_destroy[0];
				s_destroy.RemoveAt(0);
				kill(obj);
			}
			Time.s_frame++;
			Input.s_down = Input.s_up = false;
		}

		// the input script, a command a line; at its end the prefs are saved, as Unity does on quitting
		public static void Run(TextReader script) {
			string line;
			while ((line = script.ReadLine()) != null) {
				command(line.Trim());
			}
			PlayerPrefs.Save();
		}

		static float num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static void command(string line) {
			if (line.Length == 0 || line[0] == '#') return;
			string[] a = line.Split(new char[] { ' ' }, 2);
			string arg = (a.Length > 1) ? a[1].Trim() : string.Empty;
			string[] p = arg.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (a[0]) {
			case "wait":
				for (int i = (int)Math.Round(num(p[0]) * 30); i > 0; i--) Frame();
				break;
			case "tap":
				command("down " + arg);
				command("up " + arg);
				break;
			case "down":
			case "move":
				Input.press(num(p[0]), num(p[1]), true);
				Frame();
				break;
			case "up":
				Input.press(num(p[0]), num(p[1]), false);
				Frame();
				Frame();
				break;
			case "type":
				foreach (GameObject o in s_objects) {
					InputField f = o.GetComponent<InputField>();
					// Every interactable active field gets the text at once, while in Unity typed
					// text goes only to the focused field.
					if (f != null && f.interactable && o.activeInHierarchy) f.text = arg;
				}
				break;
			case "offline":
				Application.internetReachability = NetworkReachability.NotReachable;
				break;
			case "online":
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "camera":
				WebCamTexture.s_picture = Texture2D.load(arg);
				break;
			case "save":
				Texture2D.save(GameObject.Find(p[0]).GetComponent<Renderer>().material.mainTexture, p[1]);
				break;
			case "dump":
				Console.Write(Dump());
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
			}
		}

		static string fmt(float v) { return Math.Round(v, 2).ToString(CultureInfo.InvariantCulture); }

		// each active sprite, text, input field and the sound on each track
		public static string Dump() {
			StringBuilder sb = new StringBuilder();
			foreach (GameObject o in s_objects) {
				if (!o.activeInHierarchy) continue;
				Vector3 pos = o.transform.position;
				int track = 0;
				foreach (Component c in o.m_comps) {
					if (c is SpriteRenderer r && r.sprite != null) {
						Vector3 s = o.transform.lossyScale;
						Color32 col = r.color;
						sb.AppendLine("sprite " + r.sprite.name + " " + r.sortingLayerName + " " + fmt(pos.x) + " " + fmt(pos.y)
							+ " " + fmt(s.x) + (s.x == s.y ? string.Empty : "," + fmt(s.y))
							+ " " + col.r.ToString("x2") + col.g.ToString("x2") + col.b.ToString("x2") + " " + fmt(r.color.a));
					}
					else if (c is TextMesh t) {
						sb.AppendLine("text \"" + t.text.Replace("\n", "^") + "\" " + fmt(pos.x) + " " + fmt(pos.y));
					}
					else if (c is InputField f) {
						sb.AppendLine("input \"" + f.text + "\" \"" + ((Text)f.placeholder).text + "\"" + (f.interactable ? string.Empty : " locked"));
					}
					else if (c is AudioSource a) {
						if (a.isPlaying) sb.AppendLine("sound " + track + " " + a.clip.name);
						track++;
					}
				}
			}
			return sb.ToString();
		}
	}
}
