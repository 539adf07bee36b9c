/*
 * Wraps a GameObject with a TextMesh for on-screen text. The constructor places it at (x, y, 0)
 * with font size 22 and an anchor chosen from a small code, and the setters later change its text,
 * size, color, position, scale and visibility. DestroyTxt and DestroyAry return null so callers
 * clear their reference in the same assignment.
 */
using UnityEngine;

public class GameText {
	private GameObject	m_obj;
	private TextMesh	m_tm;

	/*********************************************************************/
	// anchor 2:左 4:中央 16:左上
	public GameText( string str, float x = 0, float y = 0, int anchor = 4 ) {
		m_obj = new GameObject( "GameText" );
		m_obj.transform.localPosition = new Vector3( x, y, 0 );
		m_tm = m_obj.AddComponent<TextMesh>();
		// Any code other than 2 or 16, including the default 4, centers the text.
		m_tm.anchor = ( anchor == 2 ) ? TextAnchor.MiddleLeft : ( anchor == 16 ) ? TextAnchor.UpperLeft : TextAnchor.MiddleCenter;
		m_tm.fontSize = 22;
		m_tm.text = str;
	}
	public static GameText DestroyTxt( GameText txt ) {
		if( txt != null ) {
			Object.Destroy( txt.m_obj );
		}
		return null;
	}
	public static GameText[] DestroyAry( GameText[] ary ) {
		if( ary != null ) {
			for( int i = 0; i < ary.Length; i++ ) {
				DestroyTxt( ary[i] );
			}
		}
		return null;
	}
	/*********************************************************************/
	public void setText( string str ) {
		m_tm.text = str;
	}
	public void setFontSize( int size ) {
		m_tm.fontSize = size;
	}
	public void setFontColor( int rgb ) {
		// Same 0xRRGGBB unpacking as sprites, but alpha becomes 1 because the three-value Color is
		// used.
		m_tm.color = new Color( ( ( rgb >> 16 ) & 0xff ) / 255.0f, ( ( rgb >> 8 ) & 0xff ) / 255.0f, ( rgb & 0xff ) / 255.0f );
	}
	public void setPosXY( float x, float y ) {
		m_obj.transform.localPosition = new Vector3( x, y, 0 );
	}
	public void setScale( float scl ) {
		GameUtil.setScale( m_obj, scl );
	}
	public void setActive( bool tf ) {
		m_obj.SetActive( tf );
	}
	public bool getActive() {
		return m_obj.activeSelf;
	}
}
