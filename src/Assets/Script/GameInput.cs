/*
 * Builds a Unity UI input field on a new GameObject named GameInput, with an Image as its graphic
 * and a child Text as placeholder; callers then read or set its text, tint and interactability,
 * and free it with DestroyIpt.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInput {
	private GameObject	m_obj;
	private InputField	m_ipt;

	/*********************************************************************/
	public GameInput( string str, string placeholder, float x, float y ) {
		m_obj = new GameObject( "GameInput" );
		m_obj.transform.localPosition = new Vector3( x, y, 0 );
		m_ipt = m_obj.AddComponent<InputField>();
		m_ipt.image = m_obj.AddComponent<Image>();
		Text ph = new GameObject( "Placeholder" ).AddComponent<Text>();
		ph.transform.parent = m_obj.transform;
		ph.text = placeholder;
		m_ipt.placeholder = ph;
		setInputText( str );
	}
	public static GameInput DestroyIpt( GameInput ipt ) {
		if( ipt != null ) {
			Object.Destroy( ipt.m_obj );
		}
		// Returns null so a caller can clear its field in one line: ipt = GameInput.DestroyIpt(
		// ipt ).
		return null;
	}
	/*********************************************************************/
	public string getInputText() {
		return m_ipt.text;
	}
	public void setInputText( string str ) {
		m_ipt.text = str ?? string.Empty;
	}
	public void setColor( int rgb ) {
		// Takes 0xRRGGBB: 0xff8000 gives red 1, green 128/255, blue 0, with alpha left at 1.
		m_ipt.image.color = new Color( ( ( rgb >> 16 ) & 0xff ) / 255.0f, ( ( rgb >> 8 ) & 0xff ) / 255.0f, ( rgb & 0xff ) / 255.0f );
	}
	public void setInteractable( bool tf ) {
		m_ipt.interactable = tf;
	}
}
