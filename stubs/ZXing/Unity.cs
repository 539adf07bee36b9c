// Stand-in for the Unity build of ZXing: its Color32 reader and writer, handing the work to the ZXing.Net package.
// Unity's pixel rows go bottom-up; ZXing's go top-down.
using UnityEngine;
using ZXing.Common;

namespace ZXing {
	public class BarcodeReader : BarcodeReaderGeneric {
		public Result Decode(Color32[] rawColor32, int width, int height) {
			byte[] rgb = new byte[width * height * 3];
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					Color32 c = rawColor32[(height - 1 - y) * width + x];
					int n = (y * width + x) * 3;
					rgb[n] = c.r;
					rgb[n + 1] = c.g;
					rgb[n + 2] = c.b;
				}
			}
			return Decode(new RGBLuminanceSource(rgb, width, height, RGBLuminanceSource.BitmapFormat.RGB24));
		}
	}

	public class BarcodeWriter : BarcodeWriterGeneric {
		public Color32[] Write(string contents) {
			BitMatrix m = Encode(contents);
			Color32[] pix = new Color32[m.Width * m.Height];
			for (int y = 0; y < m.Height; y++) {
				for (int x = 0; x < m.Width; x++) {
					byte v = (byte)(m[x, y] ? 0 : 255);
					pix[(m.Height - 1 - y) * m.Width + x] = new Color32(v, v, v, 255);
				}
			}
			return pix;
		}
	}
}
