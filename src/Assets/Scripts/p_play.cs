using UnityEngine;
using System.Collections.Generic;

public class p_play : MonoBehaviour {
	private const int SZ_TIL = 320 / 8 + 3;		//マスの大きさ（p_editと同じ）
	private const int TIL_NUM = 11;

	public static int		s_execFunction;
	public static List<Tnk>	lstTnk = new List<Tnk>();

	//戦車
	public class Tnk {
		public int m_dir;		//向き（0:上 90:左 180:下 270:右）
	}

	/*********************************************************************/
	// 座標→マス（一番近いマス）
	public static Point vecpos2point( Vector2 pos ) {
		int x = Mathf.Min( Mathf.Max( (int)System.Math.Round( ( pos.x + 10 * SZ_TIL / 2 ) / SZ_TIL ), 0 ), TIL_NUM - 1 );
		int y = Mathf.Min( Mathf.Max( (int)System.Math.Round( ( 10 * SZ_TIL / 2 - pos.y ) / SZ_TIL ), 0 ), TIL_NUM - 1 );
		return new Point( x, y );
	}
	// マス→座標
	public static Vector2 point2vecpos( Point p ) {
		return new Vector2( -( 10 * SZ_TIL / 2 ) + p.x * SZ_TIL, ( 10 * SZ_TIL / 2 ) - p.y * SZ_TIL );
	}
}
