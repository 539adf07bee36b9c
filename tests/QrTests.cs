using System.IO;
using System.Text;
using Xunit;
using ZXing;
using ZXing.Common;

public class QrTests {
	// a picture of a QR code holding text, as a PGM file
	static string picture(string text) {
		BitMatrix m = new BarcodeWriterGeneric { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 200, Height = 200 } }.Encode(text);
		string file = Path.GetTempFileName();
		using (FileStream f = File.Create(file)) {
			byte[] head = Encoding.ASCII.GetBytes("P5\n" + m.Width + " " + m.Height + "\n255\n");
			f.Write(head, 0, head.Length);
			for (int y = 0; y < m.Height; y++) {
				for (int x = 0; x < m.Width; x++) f.WriteByte((byte)(m[x, y] ? 0 : 255));
			}
		}
		return file;
	}

	[Fact]
	public void WrittenCodeIsReadBackAsTheSameStage() {
		string file = Path.GetTempFileName();
		Game g = Game.AtEditor();
		g.Run("type \ntap 100 -280\nwait 1");
		Assert.Contains("text \"ステージ名を入力してください\"", g.Dump());
		g.Run("tap 0 -80\nwait 0.5\ntap -150 271\ntap 0 0\ntype QRのマップ\nwait 1.5\ntap 100 -280\nwait 0.5\nsave prefQRW " + file);
		g.Run("tap 200 -280\nwait 0.5");
		Assert.Equal(4, g.Scene);
		g.Run("tap 200 -280\nwait 2\ntap 30 -120\nwait 1\ncamera " + file + "\ntap 100 -280\nwait 2");
		Assert.Equal(g.SRecord(0), g.SRecord(5));
		Assert.Equal('B', g.SRecord(5)[5 * 11 + 5]);
		Assert.Contains("text \"QRのマップ\" 0 324", g.Dump());
		Assert.Contains("sprite til_renga Front 0 0 ", g.Dump());
	}

	[Fact]
	public void WithoutACameraNothingIsReadAndAnInvalidCodeChangesNothing() {
		Game g = new Game();
		g.SetRecord(12, 5);
		g.Run("wait 6\ntap 30 -120\nwait 1\ntap 100 -280\nwait 2");
		string before = g.SRecord(5);
		Assert.DoesNotContain("QR read:G", g.Output);
		g.Run("tap 200 -280\nwait 0.5");
		Assert.Equal(4, g.Scene);
		g.Run("camera " + picture("GAAA|1,2|3|へんなコード") + "\ntap 100 -280\nwait 2");
		Assert.Contains("text \"QRコードが読めませんでした\"", g.Dump());
		g.Run("wait 1");
		Assert.Equal(before, g.SRecord(5));
	}
}
