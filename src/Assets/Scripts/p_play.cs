/*
 * Runs one tank battle on an 11 by 11 grid. Awake builds the exit and slot buttons from saved
 * records, and Start reads the stage string into tile types, tile sprites and a queue of enemies
 * with their reinforcements. Each Update, unless a tutorial or dialog holds it, handles buttons
 * and flicks, spawns queued enemies, fires cannons, moves and fires tanks, then moves shots, which
 * damage tanks and break tiles. map, til, lstTnk and lstShot are shared by all these steps. A base
 * hit, an escape or no player unit left calls endBattle, and isEnd then stops all further battle
 * updates.
 */
using UnityEngine;
using System.Collections.Generic;

public class p_play : MonoBehaviour {
	/// <summary>
	/// 43 pixels, so cell centres run from -215 to 215 on both axes, with cell (0,0) at top left.
	/// </summary>
	private const int	SZ_TIL		= 320 / 8 + 3;	//マスの大きさ（p_editと同じ）
	private const int	TIL_NUM		= 11;
	/// <summary>
	/// Applied to x and y alike: the edge centre 215 plus half a tile is 236.5, so a shot is
	/// dropped just past the outer edge cells.
	/// </summary>
	private const int	LIMIT_Y		= 236;			//マップの外

	//タイル種別（p_editと同じ）
	private const int	IT_NONE		=  0;
	private const int	IT_RENGA	=  1;
	private const int	IT_WATER	=  3;
	private const int	IT_FOREST	=  4;
	private const int	IT_GATE_1P	=  5;
	private const int	IT_GATE_2P	=  6;
	private const int	IT_BASE_1P	=  7;
	private const int	IT_BASE_2P	=  8;
	private const int	IT_CANON_1P	=  9;
	private const int	IT_CANON_2P	= 10;
	private const int	IT_SHUTTER1P= 11;
	private const int	IT_SWAMP	= 13;

	//陣営
	private const int	SIDE_1P		= 1;
	private const int	SIDE_2P		= 2;

	//性能（j_spec_tnkの数値）
	private const int	SPC_POW		= 0;	//攻撃力
	private const int	SPC_DEF		= 1;	//防御力
	private const int	SPC_SPD		= 2;	//機動力
	private const int	SPC_RATE	= 3;	//連射力
	private const int	SPC_RNG		= 4;	//射程

	private const float	SPD_RATE	= 20.0f;	//機動力1の速さ（ドット／秒）
	private const float	SHOT_WAIT	= 3.0f;		//連射力1の発射間隔（秒）
	private const float	SHOT_SPD	= 400.0f;	//弾の速さ
	private const float	CANON_WAIT	= 2.0f;		//砲台の発射間隔
	private const int	CANON_POW	= 2;
	private const int	CANON_RNG	= 5;
	private const float	ENEMY_WAIT	= 3.0f;		//敵の出撃間隔

	private const int	BTN_EXIT	= 0;
	private const int	BTN_SLOT	= 1;
	/// <summary>
	/// 11 buttons: index 0 is exit, 1 to 10 are the team slots.
	/// </summary>
	private const int	BTN_NUM		= BTN_SLOT + 10;

	public const int	FUNC_ESCAPE	= 1;

	//フリックの向き（0:下 1:上 2:左 3:右）→角度
	private static int[] TBL_FLICK = { 180, 0, 90, 270 };

	/// <summary>
	/// Polled in Update: FUNC_ESCAPE ends the battle as a loss and is set back to -1.
	/// </summary>
	public static int		s_execFunction;
	public static List<Tnk>	lstTnk = new List<Tnk>();

	private GameSprite[]	btn;
	/// <summary>
	/// One flag per slot, set once its tank leaves a gate; a sent slot stays grey and stops
	/// counting as a remaining unit.
	/// </summary>
	private bool[]			isSent;
	/// <summary>
	/// Tile types by [x, y]; a broken tile becomes IT_NONE here and its sprite in til becomes null.
	/// </summary>
	private int[,]			map;
	private p_edit.Til[,]	til;
	private List<Shot>		lstShot;
	private List<int>		lstEnemy;	//出撃を待つ敵
	private List<int>		lstTech;	//その敵の援軍
	private float			enemyCnt;
	private float			canonCnt;
	private Tnk				flkTnk;		//フリック中の戦車
	private bool			isEnd;

	//戦車
	public class Tnk {
		public int			m_dir;		//向き（0:上 90:左 180:下 270:右）
		public int			m_typ;
		public int			m_side;
		public int			m_slot;		//自軍のスロット
		public int			m_hp;
		public int[]		m_spc;
		public Point		m_cel;		//向かっているマス
		public Vector2		m_pos;
		public float		m_shotCnt;
		public GameSprite[]	m_spr;

		/// <summary>
		/// Stats come from line typ of j_spec_tnk split on '|': fields 2 to 6 in SPC_ order, each
		/// parsed after its first three characters. Attack is then changed by amyPow and hit points
		/// start at defence.
		/// </summary>
		public Tnk( int typ, int side, int slot, Point cel, int amy ){
			m_typ	= typ;
			m_side	= side;
			m_slot	= slot;
			m_dir	= ( side == SIDE_1P ) ? 0 : 180;
			m_cel	= cel;
			m_pos	= point2vecpos( cel );
			m_spc	= new int[5];
			string[] ss = GameUtil.getTextResouce( "j_spec_tnk", typ ).Split( '|' );
			for( int i = 0; i < m_spc.Length; i++ ){
				m_spc[i] = int.Parse( ss[2+i].Substring( 3 ) );
			}
			m_spc[SPC_POW] = amyPow( m_spc[SPC_POW], typ, amy );
			m_hp	= m_spc[SPC_DEF];
			string name = ( ( side == SIDE_1P ) ? "tnk_m" : "tnk_e" ) + typ + "_0";
			m_spr	= new GameSprite[1];
			m_spr[0] = new GameSprite( name, "Char", new Vector3( m_pos.x, m_pos.y, -5 ), null, null );
		}
		public Tnk Destroy(){
			m_spr = GameSprite.DestroyAry( m_spr );
			return null;
		}
		public void update(){
			m_spr[0].setPosXY( m_pos.x, m_pos.y );
			m_spr[0].setRotition( m_dir );
		}
	}

	//弾
	private class Shot {
		public int			m_side;
		public int			m_dir;
		public int			m_pow;
		public int			m_rng;		//あと何マス飛ぶか
		public Tnk			m_own;		//撃った戦車（砲台はnull）
		public Point		m_cel;
		public Vector2		m_pos;
		public GameSprite[]	m_spr;

		/// <summary>
		/// The start cell is taken from pos, and updateShot acts only on cells entered later, so
		/// the cell the shot is fired from is never hit.
		/// </summary>
		public Shot( Vector2 pos, int dir, int side, int pow, int rng, Tnk own ){
			m_pos	= pos;
			m_cel	= vecpos2point( pos );
			m_dir	= dir;
			m_side	= side;
			m_pow	= pow;
			m_rng	= rng;
			m_own	= own;
			m_spr	= new GameSprite[1];
			m_spr[0] = new GameSprite( "shot", "Char", new Vector3( m_pos.x, m_pos.y, -8 ), null, null );
		}
		public Shot Destroy(){
			m_spr = GameSprite.DestroyAry( m_spr );
			return null;
		}
	}

	//援軍の効果（p_teamの判定と同じ）vg:ランク×2 ok:ランク ng:-1
	private static int amyPow( int pow, int typ, int amy ){
		if( amy < 0 ) return pow;
		int rank = def.TBL_AMYPRM[amy, 0];
		if( GameUtil.getRecord( 21 ) == amy ) return pow + rank * 2;
		for( int i = 0; i < rank; i++ ){
			if( def.TBL_AMYPRM[amy, 2+i] == typ ) return pow + rank;
		}
		return Mathf.Max( pow - 1, 1 );
	}

	/*********************************************************************/
	void Awake(){
		p_rslt.resetRec();
		s_execFunction	= -1;
		lstTnk			= new List<Tnk>();
		lstShot			= new List<Shot>();
		isSent			= new bool[10];

		btn = new GameSprite[BTN_NUM];
		btn[BTN_EXIT] = new GameSprite( "btn_exit", "UI", new Vector3( 200, -280, 0 ), null, null );
		for( int i = 0; i < 10; i++ ){
			// A slot record holds type plus 100; below 100 the slot is empty and its button stays
			// null, which updateBtn and the unit count in Update both skip.
			int typ = GameUtil.getRecord( 30+i ) - 100;
			if( typ < 0 ) continue;
			btn[BTN_SLOT+i] = new GameSprite( "btn_tnk"+typ, "UI", new Vector3( -215+40*i, -262, 0 ), null, null );
			btn[BTN_SLOT+i].setScale( 0.6f );
		}
	}

	//エディットのマップは閉じる時に保存されるので、ステージはStartで読む
	void Start(){
		string[] vals = loadStage().Split( '|' );
		p_edit.strStgLbl = vals[3];

		map = new int[TIL_NUM, TIL_NUM];
		til = new p_edit.Til[TIL_NUM, TIL_NUM];
		// The tile string is read column by column: k = 13 gives x 1, y 2, so the first 11
		// characters are column 0, top to bottom.
		for( int k = 0; k < TIL_NUM*TIL_NUM; k++ ){
			int x = k / TIL_NUM;
			int y = k % TIL_NUM;
			map[x,y] = p_edit.a2num( vals[0].Substring( k, 1 ) );
			if( map[x,y] != IT_NONE ){
				til[x,y] = new p_edit.Til( point2vecpos( new Point( x, y ) ), map[x,y] );
				til[x,y].update( 0 );
			}
		}

		lstEnemy = new List<int>();
		lstTech = new List<int>();
		string[] ees = vals[1].Split( ',' );
		string[] tch = vals[2].Split( ',' );
		for( int i = 0; i < ees.Length; i++ ){
			int e;
			// Only entries parsing to 100 or more are queued; tch needs a number at each such
			// index or int.Parse throws.
			if( int.TryParse( ees[i], out e ) && e >= 100 ){
				lstEnemy.Add( e-100 );
				lstTech.Add( int.Parse( tch[i] ) - 100 );	//0（援軍なし）は負になる
			}
		}
		// One second short of ENEMY_WAIT, so the first enemy leaves one second into the battle.
		enemyCnt = ENEMY_WAIT - 1;
	}

	// record10 0:ストーリー 1,2:エディットのテスト 3:獲物 4:デイリー 5:訓練
	private string loadStage(){
		int stg = GameUtil.getRecord( 11 );
		switch( GameUtil.getRecord( 10 ) ){
			case 1:		//エディットが保存したマップ
				return GameUtil.getSRecord( 0 + GameUtil.getRecord( 14 ) );
			case 2:
				return GameUtil.getSRecord( 5 + GameUtil.getRecord( 15 ) );
			case 4:
				return GameUtil.getSRecord( 11 );
			case 5:
				return GameUtil.getTextResouce( "j_stg_stdy", stg );
		}
		// Mode 0, mode 3 and any other value read j_stg_main with record 11 as the stage.
		return GameUtil.getTextResouce( "j_stg_main", stg );
	}

	void OnDestroy(){
		btn = GameSprite.DestroyAry( btn );
		while( lstTnk.Count > 0 ){
			lstTnk[0].Destroy();
			lstTnk.RemoveAt( 0 );
		}
		while( lstShot.Count > 0 ){
			lstShot[0].Destroy();
			lstShot.RemoveAt( 0 );
		}
		// til is still null if Start never ran.
		for( int x = 0; til != null && x < TIL_NUM; x++ ){
			for( int y = 0; y < TIL_NUM; y++ ){
				if( til[x,y] != null ){
					til[x,y] = til[x,y].Destroy();
				}
			}
		}
	}

	/*********************************************************************/
	void Update(){
		GameUtil.playBGM( "bgm_play" );
		if( isEnd ) return;

		// Every return above the update calls also pauses the timers, since they only advance
		// inside those calls.
		if( p_main.chkTutorial( p_main.TRL_PLAY ) ) return;
		int stg = GameUtil.getRecord( 11 );
		if( GameUtil.getRecord( 10 ) == 0 && 1 <= stg && stg <= 4 && p_main.chkTutorial( p_main.TRL_STG02 + stg - 1 ) ) return;

		if( p_main.updateDlg() ) return;

		if( s_execFunction == FUNC_ESCAPE ){	//逃げた
			s_execFunction = -1;
			endBattle( false );
			return;
		}

		// Tanks move and fire before shots move, so each shot tests tank positions from this
		// frame.
		updateBtn();
		updateFlick();
		updateEnemy();
		updateCanon();
		for( int i = lstTnk.Count-1; i >= 0; i-- ){
			updateTnk( lstTnk[i] );
		}
		// Walked from the end so RemoveAt does not skip a shot; a tank a shot destroys leaves
		// lstTnk inside updateShot.
		for( int i = lstShot.Count-1; i >= 0 && !isEnd; i-- ){	//最初の決着のまま
			if( updateShot( lstShot[i] ) ){
				lstShot[i].Destroy();
				lstShot.RemoveAt( i );
			}
		}
		if( isEnd ) return;

		//出撃した戦車が全滅
		int rest = 0;
		for( int i = 0; i < 10; i++ ){
			if( btn[BTN_SLOT+i] != null && !isSent[i] ) rest++;
		}
		for( int i = 0; i < lstTnk.Count; i++ ){
			if( lstTnk[i].m_side == SIDE_1P ) rest++;
		}
		if( rest == 0 ){
			endBattle( false );
		}
	}

	private void endBattle( bool isWin ){
		isEnd = true;
		p_rslt.isWin = isWin;
		int stg = GameUtil.getRecord( 11 );
		int mode = GameUtil.getRecord( 10 );
		if( isWin && mode == 5 && GameUtil.getRecord( 340+stg ) == 0 ){
			GameUtil.setRecord( 340+stg, 1 );	//訓練のごほうび
		}
		//エディットのテストはエディットへ、訓練はステージ選択へ戻る
		p_main.changeScene( ( mode == 1 || mode == 2 ) ? 4 : ( mode == 5 ) ? 1 : 3 );
	}

	private void updateBtn(){
		for( int i = 0; i < BTN_NUM; i++ ){
			if( btn[i] == null ) continue;
			int x = (int)btn[i].getPosX();
			int y = (int)btn[i].getPosY();
			// The exit button's touch box is its sprite width square; slot boxes are a fixed 40 by
			// 40.
			int w = ( i == BTN_EXIT ) ? btn[i].getWidth() : 40;
			if( i != BTN_EXIT && isSent[i-BTN_SLOT] ){
				btn[i].setColor( 0x404040 );
			}else if( GameUtil.isTouchEventCenter( GameUtil.TOUCH_END, x, y, w, w ) ){
				GameUtil.playSE( "se_btn_ok" );
				if( i == BTN_EXIT ){
					p_main.initDlg( p_main.DLG_ESCAPE );
				}else{
					sendTnk( i-BTN_SLOT );
				}
			}else if( GameUtil.isTouchEventCenter( GameUtil.TOUCH_PRESS, x, y, w, w ) ){
				btn[i].setColor( 0xaaaaaa );
			}else{
				btn[i].setColor( 0xffffff );
			}
		}
	}

	//スロットの戦車を空いている自軍ゲートから出撃
	private void sendTnk( int slot ){
		// gate[0] is the free 1P gate with the lowest x, then lowest y; with none free, isSent
		// stays false and the button can be tapped again.
		List<Point> gate = freeGate( IT_GATE_1P );
		if( gate.Count == 0 ) return;
		isSent[slot] = true;
		// Record 40+slot minus 100 is the reinforcement given to amyPow; negative means none.
		lstTnk.Add( new Tnk( GameUtil.getRecord( 30+slot ) - 100, SIDE_1P, slot, gate[0], GameUtil.getRecord( 40+slot ) - 100 ) );
	}

	private void updateEnemy(){
		// The timer keeps growing while all 2P gates are blocked, so the next enemy leaves as soon
		// as one frees up at a random free gate.
		enemyCnt += Time.deltaTime;
		if( lstEnemy.Count == 0 || enemyCnt < ENEMY_WAIT ) return;
		List<Point> gate = freeGate( IT_GATE_2P );
		if( gate.Count == 0 ) return;
		enemyCnt = 0;
		lstTnk.Add( new Tnk( lstEnemy[0], SIDE_2P, -1, gate[GameUtil.rnd( gate.Count )], lstTech[0] ) );
		lstEnemy.RemoveAt( 0 );
		lstTech.RemoveAt( 0 );
	}

	private List<Point> freeGate( int typ ){
		List<Point> lst = new List<Point>();
		for( int x = 0; x < TIL_NUM; x++ ){
			for( int y = 0; y < TIL_NUM; y++ ){
				// getTnk also counts a tank moving into or out of the cell.
				if( map[x,y] == typ && getTnk( x, y ) == null ){
					lst.Add( new Point( x, y ) );
				}
			}
		}
		return lst;
	}

	//砲台は1Pが上、2Pが下へ撃つ
	private void updateCanon(){
		// All cannons fire together; their shots have no owner, so any tank stops them.
		canonCnt += Time.deltaTime;
		if( canonCnt < CANON_WAIT ) return;
		canonCnt = 0;
		for( int x = 0; x < TIL_NUM; x++ ){
			for( int y = 0; y < TIL_NUM; y++ ){
				if( map[x,y] == IT_CANON_1P ){
					lstShot.Add( new Shot( point2vecpos( new Point( x, y ) ), 0, SIDE_1P, CANON_POW, CANON_RNG, null ) );
				}else if( map[x,y] == IT_CANON_2P ){
					lstShot.Add( new Shot( point2vecpos( new Point( x, y ) ), 180, SIDE_2P, CANON_POW, CANON_RNG, null ) );
				}
			}
		}
	}

	//自軍の戦車をフリックして向きを変える
	private void updateFlick(){
		if( GameUtil.isTouchEvent( GameUtil.TOUCH_BEGAN ) ){
			flkTnk = null;
			for( int i = 0; i < lstTnk.Count; i++ ){
				Tnk t = lstTnk[i];
				// The touch box is one tile square on each player tank; where boxes overlap, the
				// last tank in lstTnk is taken.
				if( t.m_side == SIDE_1P && GameUtil.isTouchEventCenter( GameUtil.TOUCH_BEGAN, (int)t.m_pos.x, (int)t.m_pos.y, SZ_TIL, SZ_TIL ) ){
					flkTnk = t;
				}
			}
		}else if( GameUtil.isTouchEvent( GameUtil.TOUCH_END ) && flkTnk != null ){
			int dir = GameUtil.moveTouchEventDir( 30 );
			if( dir != -1 ){
				// Only the facing changes now; the tank finishes its move to m_cel and tries the
				// new direction at that cell's centre.
				flkTnk.m_dir = TBL_FLICK[dir];
			}
			flkTnk = null;
		}
	}

	/*********************************************************************/
	private void updateTnk( Tnk t ){
		Vector2 go2 = point2vecpos( t.m_cel );
		// Vector2 == is a near-equality, and MoveTowards lands exactly on the target when the step
		// is long enough.
		if( t.m_pos == go2 ){	//マスの中心で次のマスを決める
			Point nxt = nextCel( t.m_cel, t.m_dir );
			// A blocked player tank waits in place, still facing and firing the same way, until
			// the cell opens or it is flicked.
			if( isOpen( nxt, t.m_side ) ){
				t.m_cel = nxt;
			}else if( t.m_side == SIDE_2P ){	//敵は空いている方へ向きを変える
				List<int> dirs = new List<int>();
				for( int dir = 0; dir < 360; dir += 90 ){
					if( isOpen( nextCel( t.m_cel, dir ), t.m_side ) ) dirs.Add( dir );
				}
				// The enemy only turns this frame and tries the new direction next frame; with no
				// open side it stays put.
				if( dirs.Count > 0 ) t.m_dir = dirs[GameUtil.rnd( dirs.Count )];
			}
		}else{
			// Speed 2 gives 40 pixels per second, about 1.1 s per tile, doubled on swamp; the
			// swamp test uses the nearest cell, not the target.
			float spd = t.m_spc[SPC_SPD] * SPD_RATE;
			Point now = vecpos2point( t.m_pos );
			if( map[now.x, now.y] == IT_SWAMP ) spd *= 0.5f;	//沼は半分の速さ
			t.m_pos = Vector2.MoveTowards( t.m_pos, go2, spd * Time.deltaTime );
		}

		t.m_shotCnt += Time.deltaTime;
		// Rate 3 fires every second; tanks fire whether or not anything lies ahead, and a rate of
		// 0 gives an infinite interval.
		if( t.m_shotCnt >= SHOT_WAIT / t.m_spc[SPC_RATE] ){
			t.m_shotCnt = 0;
			lstShot.Add( new Shot( t.m_pos, t.m_dir, t.m_side, t.m_spc[SPC_POW], t.m_spc[SPC_RNG], t ) );
		}
		t.update();
	}

	/// <summary>
	/// Grid y grows downward, so 0 is y-1; any direction other than 0, 90 or 180 steps one cell
	/// right.
	/// </summary>
	private static Point nextCel( Point p, int dir ){
		switch( dir ){
			case   0:	return new Point( p.x, p.y-1 );
			case  90:	return new Point( p.x-1, p.y );
			case 180:	return new Point( p.x, p.y+1 );
		}
		return new Point( p.x+1, p.y );
	}

	//戦車が進めるか（水・レンガ・コンクリート・鉄・基地・砲台・相手のシャッター・戦車は通れない）
	private bool isOpen( Point p, int side ){
		if( p.x < 0 || TIL_NUM <= p.x || p.y < 0 || TIL_NUM <= p.y || getTnk( p.x, p.y ) != null ) return false;
		int typ = map[p.x, p.y];
		// IT_SHUTTER1P + side - 1 is 11 for 1P and 12 for 2P.
		return ( typ == IT_NONE || typ == IT_FOREST || typ == IT_GATE_1P || typ == IT_GATE_2P
			  || typ == IT_SWAMP || typ == IT_SHUTTER1P + side - 1 );
	}

	//そのマスにいる（向かっている）戦車
	private Tnk getTnk( int x, int y ){
		for( int i = 0; i < lstTnk.Count; i++ ){
			Point p = vecpos2point( lstTnk[i].m_pos );
			// A moving tank holds both its nearest cell and the cell it is entering, so isOpen and
			// freeGate never offer a cell another tank has claimed.
			if( ( p.x == x && p.y == y ) || ( lstTnk[i].m_cel.x == x && lstTnk[i].m_cel.y == y ) ){
				return lstTnk[i];
			}
		}
		return null;
	}

	//弾を進める（消える時true）
	private bool updateShot( Shot s ){
		// nextCel from (0,0) gives a unit step; y is subtracted because grid y runs opposite to
		// screen y.
		Point d = nextCel( new Point( 0, 0 ), s.m_dir );
		s.m_pos.x += d.x * SHOT_SPD * Time.deltaTime;
		s.m_pos.y -= d.y * SHOT_SPD * Time.deltaTime;
		s.m_spr[0].setPosXY( s.m_pos.x, s.m_pos.y );
		if( Mathf.Abs( s.m_pos.x ) > LIMIT_Y || Mathf.Abs( s.m_pos.y ) > LIMIT_Y ) return true;

		Point p = vecpos2point( s.m_pos );
		if( p.x == s.m_cel.x && p.y == s.m_cel.y ) return false;
		s.m_cel = p;
		// With range 5 the shot can act on the five cells after its start and is removed on
		// entering a sixth.
		if( --s.m_rng < 0 ) return true;	//射程の外

		Tnk t = getTnk( p.x, p.y );
		// Any tank but the shooter stops the shot; only a tank of the other side loses hit points.
		if( t != null && t != s.m_own ){
			if( t.m_side != s.m_side ){
				t.m_hp -= s.m_pow;
				if( t.m_hp <= 0 ) destroyTnk( t );
			}
			return true;
		}

		int typ = map[p.x, p.y];
		// Shots fly over water, though tanks cannot cross it.
		if( typ == IT_NONE || typ == IT_WATER || typ == IT_FOREST || typ == IT_GATE_1P || typ == IT_GATE_2P || typ == IT_SWAMP ){
			return false;
		}
		// 2 - s.m_side gives 12 for a 1P shot and 11 for a 2P shot.
		if( typ == IT_RENGA || typ == IT_SHUTTER1P + 2 - s.m_side ){	//相手のシャッターもレンガと同じく壊れる
			destroyTil( p );
		}else if( typ == IT_BASE_2P && s.m_side == SIDE_1P ){	//敵の基地を破壊
			destroyTil( p );
			p_rslt.addScore( 100 );
			endBattle( true );
		}else if( typ == IT_BASE_1P && s.m_side == SIDE_2P ){	//自軍の基地が壊された
			destroyTil( p );
			endBattle( false );
		}
		// Any other tile, such as a side's own base or shutter or a cannon, absorbs the shot
		// unchanged.
		return true;
	}

	private void destroyTil( Point p ){
		GameUtil.playSE( "se_explosion" );
		map[p.x, p.y] = IT_NONE;
		til[p.x, p.y] = til[p.x, p.y].Destroy();
	}

	private void destroyTnk( Tnk t ){
		GameUtil.playSE( "se_explosion" );
		if( t.m_side == SIDE_2P ){
			// Enemy kills score their type number; player losses report slot and type.
			p_rslt.addScore( t.m_typ );
		}else{
			p_rslt.lostTnk( t.m_slot, t.m_typ );
		}
		lstTnk.Remove( t );
		t.Destroy();
	}

	/*********************************************************************/
	// 座標→マス（一番近いマス）
	public static Point vecpos2point( Vector2 pos ){
		// Rounds to the nearest centre and clamps to 0..10: x = 0 gives round(215/43) = 5, and any
		// off-map position maps to the edge cell.
		int x = Mathf.Min( Mathf.Max( (int)System.Math.Round( ( pos.x + 10 * SZ_TIL / 2 ) / SZ_TIL ), 0 ), TIL_NUM - 1 );
		int y = Mathf.Min( Mathf.Max( (int)System.Math.Round( ( 10 * SZ_TIL / 2 - pos.y ) / SZ_TIL ), 0 ), TIL_NUM - 1 );
		return new Point( x, y );
	}
	// マス→座標
	public static Vector2 point2vecpos( Point p ){
		// Cell (0,0) is (-215, 215) and cell (10,10) is (215, -215).
		return new Vector2( -( 10 * SZ_TIL / 2 ) + p.x * SZ_TIL, ( 10 * SZ_TIL / 2 ) - p.y * SZ_TIL );
	}
}
