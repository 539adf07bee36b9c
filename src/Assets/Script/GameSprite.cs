/*
 * Wraps one GameObject with a SpriteRenderer so game code can create, tint, move, scale, rotate
 * and remove 2D sprites. The constructor creates the object, optionally parents it, sets its local
 * position and sorting layer, and then loads its sprite from Resources, so the name is both the
 * object name and the resource path. fillRect builds a rectangle from the "fill" sprite.
 * DestroyAry destroys the objects behind an array and returns null, so the caller can clear the
 * array in the same assignment.
 */
using UnityEngine;

public class GameSprite {
	// 表示レイヤー（プレハブ名）
	public static class Prefabs {
		public const string Back  = "Back";
		public const string Char  = "Char";
		public const string UI    = "UI";
		public const string Front = "Front";
	}

	private GameObject		m_obj;
	private SpriteRenderer	m_sr;

	/*********************************************************************/
	public GameSprite( string name, string layer, Vector3 pos, string anm = null, GameObject parent = null ) {
		m_obj = new GameObject( name );
		if( parent != null ) {
			// Parenting comes before the position is set, so pos is always taken as local to the
			// parent.
			m_obj.transform.parent = parent.transform;
		}
		m_obj.transform.localPosition = pos;
		m_sr = m_obj.AddComponent<SpriteRenderer>();
		m_sr.sortingLayerName = layer;
		setSprite( name, anm );
	}
	// 塗りつぶし矩形
	public static GameSprite fillRect( string layer, Vector3 pos, float w, float h, int color = 0xffffff, GameObject parent = null ) {
		GameSprite spr = new GameSprite( "fill", layer, pos, null, parent );
		// Each scale factor is the target size divided by the sprite's pixel size: a 64 by 64
		// sprite with w 320 and h 32 gets scale (5, 0.5). The sprite must have loaded, since
		// getWidth reads it.
		spr.setScale( w / spr.getWidth(), h / spr.getHeight() );
		spr.setColor( color );
		return spr;
	}
	public static GameSprite[] DestroyAry( GameSprite[] ary ) {
		if( ary != null ) {
			for( int i = 0; i < ary.Length; i++ ) {
				if( ary[i] != null ) {
					Object.Destroy( ary[i].m_obj );
				}
			}
		}
		return null;
	}
	/*********************************************************************/
	// アニメーションはシートの中のスプライト名
	public void setSprite( string name, string anm = null ) {
		// With anm the path is name/anm, so "chara" with "walk0" loads "chara/walk0".
		m_sr.sprite = Resources.Load<Sprite>( ( anm == null ) ? name : name + "/" + anm );
	}
	public int getWidth() {
		return (int)m_sr.sprite.rect.width;
	}
	public int getHeight() {
		return (int)m_sr.sprite.rect.height;
	}
	/*********************************************************************/
	public void setColor( int rgb ) {
		// Unpacks 0xRRGGBB: 0xff8000 gives r 1, g 128/255 and b 0. Bits above the low 24 are
		// dropped, and the alpha is kept by the overload below.
		setColor( ( ( rgb >> 16 ) & 0xff ) / 255.0f, ( ( rgb >> 8 ) & 0xff ) / 255.0f, ( rgb & 0xff ) / 255.0f );
	}
	public void setColor( float r, float g, float b ) {
		m_sr.color = new Color( r, g, b, m_sr.color.a );
	}
	public void setAlpha( float a ) {
		Color c = m_sr.color;
		c.a = a;
		m_sr.color = c;
	}
	public void setActive( bool tf ) {
		m_obj.SetActive( tf );
	}
	public bool getActive() {
		return m_obj.activeSelf;
	}
	/*********************************************************************/
	public void setPosXY( float x, float y ) {
		setPosXYZ( x, y, m_obj.transform.localPosition.z );
	}
	public void setPosXYZ( float x, float y, float z ) {
		m_obj.transform.localPosition = new Vector3( x, y, z );
	}
	public float getPosX() {
		return m_obj.transform.localPosition.x;
	}
	public float getPosY() {
		return m_obj.transform.localPosition.y;
	}
	// 目標へ移動（着いたらtrue）
	public bool MoveTowards( Vector2 go2, float maxDistanceDelta ) {
		// Steps at most maxDistanceDelta toward go2 in x and y, and setPosXY keeps z. From (0,0)
		// to (3,4) at 2 per call, the third call lands and returns true.
		Vector2 pos = Vector2.MoveTowards( m_obj.transform.localPosition, go2, maxDistanceDelta );
		setPosXY( pos.x, pos.y );
		return ( pos == go2 );
	}
	/*********************************************************************/
	public void setScale( float scl ) {
		setScale( scl, scl );
	}
	public void setScale( float sx, float sy ) {
		m_obj.transform.localScale = new Vector3( sx, sy, 1.0f );
	}
	public void setScaleGo2One( float deltaTime ) {
		GameUtil.setScaleGo2One( m_obj, deltaTime );
	}
	public void setRotition( float rot ) {
		m_obj.transform.localRotation = Quaternion.Euler( 0, 0, rot );
	}
}
