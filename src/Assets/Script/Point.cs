/// <summary>
/// Mutable pair of integer coordinates, both defaulting to 0.
/// </summary>
public class Point {
	public int x;
	public int y;

	// コンストラクタ
	public Point(int _x = 0, int _y = 0) {
		x = _x;
		y = _y;
	}

	// セットする
	public void set(int _x, int _y) {
		x = _x;
		y = _y;
	}
}
