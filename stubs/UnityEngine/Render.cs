// Stand-in for UnityEngine (Unity is not rebuilt): what is drawn and heard - renderers, sprites, textures, the camera, text, input field, audio.
// There is no art and no sound: sprites and clips are blank placeholders named as asked.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {
	public class Material {
		public Texture mainTexture;
	}

	public class Renderer : Component {
		public string sortingLayerName = "Default";
		Material m_material;
		public Material material { get { return m_material ?? (m_material = new Material()); } }
	}

	public class Sprite : Object {
		/// <summary>
		/// Every sprite reports a 64 by 64 rect here, whatever it is named. Unity gives the
		/// sprite's own size.
		/// </summary>
		public Rect rect { get { return new Rect(0, 0, 64, 64); } }
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component {
		public string text = string.Empty;
		public int fontSize;
		public Color color = Color.white;
		public TextAnchor anchor;
	}

	// a blank placeholder clip is one second long
	public class AudioClip : Object {
		public float length { get { return 1; } }
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		bool m_playing;
		int m_start;
		/// <summary>
		/// Playback is timed in frames, at 30 per second, against the clip length rather than by
		/// real audio as in Unity.
		/// </summary>
		public bool isPlaying { get { return m_playing && clip != null && (loop || Time.s_frame - m_start < clip.length * 30); } }
		public void Play() { m_playing = true; m_start = Time.s_frame; }
		public void Stop() { m_playing = false; }
	}

	public abstract class Texture : Object {
		public abstract int width { get; }
		public abstract int height { get; }
	}

	// pixels as Unity keeps them: row 0 at the bottom
	public class Texture2D : Texture {
		int m_w, m_h;
		Color32[] m_pix;

		public Texture2D(int width, int height) {
			m_w = width;
			m_h = height;
			m_pix = new Color32[width * height];
		}
		public override int width { get { return m_w; } }
		public override int height { get { return m_h; } }
		/// <summary>
		/// An index outside the texture throws here, while Unity clamps or wraps it by the
		/// texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return m_pix[y * m_w + x]; }
		public Color32[] GetPixels32() { return (Color32[])m_pix.Clone(); }
		public void SetPixels32(Color32[] colors) { Array.Copy(colors, m_pix, m_pix.Length); }
		public void Apply() {}

		// PGM/PPM (P2, P3, P5, P6), top row first
		internal static Texture2D load(string file) {
			byte[] b = File.ReadAllBytes(file);
			int pos = 0;
			string[] head = new string[4];
			for (int i = 0; i < 4; i++) {
				while (char.IsWhiteSpace((char)b[pos]) || b[pos] == '#') {
					if (b[pos] == '#') while (b[pos] != '\n') pos++;
					pos++;
				}
				int start = pos;
				while (!char.IsWhiteSpace((char)b[pos])) pos++;
				head[i] = Encoding.ASCII.GetString(b, start, pos - start);
			}
			pos++;
			bool color = head[0] == "P3" || head[0] == "P6";
			bool ascii = head[0] == "P2" || head[0] == "P3";
			int w = int.Parse(head[1]), h = int.Parse(head[2]), max = int.Parse(head[3]);
			string[] nums = ascii ? Encoding.ASCII.GetString(b, pos, b.Length - pos).Split((char[])null, StringSplitOptions.RemoveEmptyEntries) : null;
			int n = 0;
			Texture2D tex = new Texture2D(w, h);
			for (int y = h - 1; y >= 0; y--) {
				for (int x = 0; x < w; x++) {
					byte[] c = new byte[3];
					for (int k = 0; k < (color ? 3 : 1); k++, n++) {
						int v = ascii ? int.Parse(nums[n]) : b[pos + n];
						c[k] = (byte)(v * 255 / max);
					}
					if (!color) c[1] = c[2] = c[0];
					tex.m_pix[y * w + x] = new Color32(c[0], c[1], c[2], 255);
				}
			}
			return tex;
		}
		// PGM (P5), top row first
		internal static void save(Texture tex, string file) {
			Color32[] pix = (tex is WebCamTexture cam) ? cam.GetPixels32() : ((Texture2D)tex).m_pix;
			using (FileStream f = File.Create(file)) {
				byte[] head = Encoding.ASCII.GetBytes("P5\n" + tex.width + " " + tex.height + "\n255\n");
				f.Write(head, 0, head.Length);
				for (int y = tex.height - 1; y >= 0; y--) {
					for (int x = 0; x < tex.width; x++) {
						f.WriteByte((byte)(((Color)pix[y * tex.width + x]).grayscale * 255 + 0.5f));
					}
				}
			}
		}
	}

	public struct WebCamDevice {
		public string name;
	}

	// the camera (a device, not rebuilt): one camera while the input script has named a picture, its frames that picture
	public class WebCamTexture : Texture {
		internal static Texture2D s_picture;

		public static WebCamDevice[] devices {
			get { return (s_picture == null) ? new WebCamDevice[0] : new WebCamDevice[] { new WebCamDevice { name = "camera" } }; }
		}
		/// <summary>
		/// The requested device, size and rate are ignored, and Play and Stop do nothing, whereas
		/// Unity opens and closes the device.
		/// </summary>
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) {}
		public override int width { get { return s_picture.width; } }
		public override int height { get { return s_picture.height; } }
		public Color GetPixel(int x, int y) { return s_picture.GetPixel(x, y); }
		public Color32[] GetPixels32() { return s_picture.GetPixels32(); }
		public void Play() {}
		public void Stop() {}
	}
}

namespace UnityEngine.UI {
	public class Graphic : Component {
		public Color color = Color.white;
	}

	public class Image : Graphic {}

	public class Text : Graphic {
		public string text = string.Empty;
	}

	public class InputField : Component {
		public string text = string.Empty;
		public Graphic placeholder;
		public Image image;
		public bool interactable = true;
	}
}
