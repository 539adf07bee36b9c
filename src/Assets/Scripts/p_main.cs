/*
 * Runs the game's scene switching, first-launch save setup, a modal dialog, and a scripted
 * tutorial overlay from one component. changeScene only records the target; the next Update
 * removes the current scene component and adds the one for that scene number. The dialog and
 * tutorial live in static fields, so any scene can open them and only one of each exists at a
 * time. A dialog is built by initDlg, driven each frame by updateDlg, and torn down by destroyDlg.
 * The tutorial is started and advanced through chkTutorial, with updateTrl and setTrlStep stepping
 * through the lines of a text script.
 */
using UnityEngine;
using System.Collections.Generic;

public class p_main : MonoBehaviour {

	/// <summary>
	/// Public dialog IDs passed to initDlg; they pick the layout there and the yes-button action in
	/// updateDlg.
	/// </summary>
	public const int	DLG_ESCAPE		=  0;
	public const int	DLG_DELETEMAP	=  1;
	public const int	DLG_DELREADMAP	=  2;
	public const int	DLG_RANDOMMAP	=  3;
	public const int	DLG_DEL_TEAM	=  4;
	public const int	DLG_RND_TEAM	=  5;
	public const int	DLG_NOTHING_TEAM=  6;
	public const int	DLG_STGNAME_NONE=  7;
	public const int	DLG_OPEN_GET	=  8;
	public const int	DLG_LOST_GET	=  9;
	public const int	DLG_GET_MSG		= 10;
	public const int	DLG_ARA_COMP	= 11;
	public const int	DLG_QR_ERROR	= 12;
	public const int	DLG_TNK_STOCK0	= 13;
	public const int	DLG_TKT_ASK_MOVIE= 14;
	public const int	DLG_TKT_NETWORK_NONE= 15;
	public const int	DLG_ASK_PLAY	= 16;
	public const int	DLG_STDY_LIST	= 17;
	public const int	DLG_STDY_GET	= 18;
	/// <summary>
	/// Slots in the dlg array: yes button at DLG_BTN, cancel at DLG_BTN+1, and the left/right page
	/// arrows at DLG_BTN+2 and +3 when s_useLR is set.
	/// </summary>
	private const int	DLG_FIL			=  0;
	private const int	DLG_WND			=  1;
	private const int	DLG_ICN			=  2;
	private const int	DLG_BTN			=  3;
	/// <summary>
	/// Left arrow X; the right arrow mirrors it at +100. The Y is shared with the page label.
	/// </summary>
	private const float	DLG_LR_X		= -100;	//中心からの距離
	private const float	DLG_LR_Y		= -205;
	/// <summary>
	/// The page arrows keep s_stdyPage between these two bounds by hiding the arrow that would
	/// leave the range.
	/// </summary>
	private const int	STDY_PAGE_FAST	=  0;
	private const int	STDY_PAGE_LAST	=  1;
	/// <summary>
	/// With 8 rows per page, row i sits on page i/8, so rows 0–7 are page 0 and rows 8–14 are page
	/// 1.
	/// </summary>
	private const int	STDY_NUM		= 15;			//星数
	private const int	STDY_SET		=  8;			//１ページに並ぶ星数
	public const int	TRL_SLCT		=  0;
	public const int	TRL_PLAY		=  1;
	public const int	TRL_ASIN_T		=  2;
	public const int	TRL_ASIN_A		=  3;
	public const int	TRL_STG02		=  4;
	public const int	TRL_STG03		=  5;
	public const int	TRL_STG04		=  6;
	public const int	TRL_STG05		=  7;
	public const int	TRL_RSLT		=  8;
	/// <summary>
	/// Label X relative to the centre of its row bar.
	/// </summary>
	private const float	STDY_TXT_OFFX	= -155;

	/// <summary>
	/// Written by changeScene and read by the next Update, so a switch takes effect one frame
	/// later.
	/// </summary>
	public static int	scene;
	public static bool	isChangeScene;

	/// <summary>
	/// The scene component currently attached; at most one exists at a time.
	/// </summary>
	private MonoBehaviour mono;

	void Awake(){
		// Seconds of inactivity before the device may dim the screen.
		Screen.sleepTimeout = 60;

		GameUtil.initSND(def.SNDLIST_ALL);

		// Record 0 stays 0 until initSaveData writes 1, so the defaults are written only on the
		// first launch.
		if( GameUtil.getRecord(0) == 0 ){	//初めて起動したら
			initSaveData();
		}

		// Scene -1 makes the first Update attach p_logo.
		changeScene(-1);
	}


	//初期化
	public static void initSaveData(){

		Debug.Log( "init SaveData" );

		for( int i = 0; i < 400; i++ ){	//記録
			GameUtil.setRecord( i, 0 );
		}

		for( int i = 0; i < 15; i++ ){	//記録
			GameUtil.setSRecord( i, string.Empty );
		}

		//デフォルト値（下記は数値が入る）
		GameUtil.setRecord(  0, 1 );		//セーブデータある
		GameUtil.setRecord( 50, 14 );

		// Records 30–39 start at 100.
		for( int i = 0; i < 10; i++ ){
			GameUtil.setRecord( 30+i, 100 );
		}
		//読み込みフォルダ
		for( int i = 0; i < 5; i++ ){
			string s = GameUtil.getTextResouce( "j_stg_edit", i );
			GameUtil.setSRecord( 0+i, s );
		}
		for( int i = 0; i < 5; i++ ){
			string s = GameUtil.getTextResouce( "j_stg_read", i );
			GameUtil.setSRecord( 5+i, s );
		}

		GameUtil.setRecord(  1, 1 );

		//ライフ
		GameUtil.setRecord( 26, GameUtil.nowSec() );
		GameUtil.setRecord( 25, 5 );

	}

	//状態遷移
	void Update(){
		// Handles each changeScene request once.
		if( !isChangeScene ) return;

		isChangeScene = false;

		//instanceを持つので別途判定
		if( mono != null ){
			Destroy( mono );
			mono = null;
		}

		switch( scene ){
			// A scene number not listed leaves mono null, so no scene component is attached.
			case -1:	mono = gameObject.AddComponent( "p_logo" ) as p_logo;	break;
			case  0:	mono = gameObject.AddComponent( "p_menu" ) as p_menu;	break;
			case  1:	mono = gameObject.AddComponent( "p_slct" ) as p_slct;	break;
			case  2:	mono = gameObject.AddComponent( "p_play" ) as p_play;	break;
			case  3:	mono = gameObject.AddComponent( "p_rslt" ) as p_rslt;	break;
			case  4:	mono = gameObject.AddComponent( "p_edit" ) as p_edit;	break;
			case  5:	mono = gameObject.AddComponent( "p_team" ) as p_team;	break;
		}
	}

	//状態変更
	public static void changeScene( int _scene ){
		// Stops BGM and closes any open dialog, so a dialog never carries over into the next
		// scene.
		GameUtil.stopBGM();
		scene = _scene;
		isChangeScene = true;

		destroyDlg();
	}

	///////////////////////////////////////////////////////////////////////語り↓
	private static GameObject	objDlg;
	private static GameSprite[]	dlg;
	private static GameText[]	dlgTxt;
	/// <summary>
	/// -1 means no dialog is open; showDlg reads this.
	/// </summary>
	private static int			s_dlgId = -1;
	/// <summary>
	/// Pop-in scale, grown from 0 to 1 by updateDlg.
	/// </summary>
	private static float		s_digScl;
	private static bool			s_useLR;

	/// <summary>
	/// Not reset by initDlg, so the star list reopens on the page last viewed.
	/// </summary>
	private static int					s_stdyPage;

	/// <summary>
	/// Allocated only for DLG_ASK_PLAY and released in destroyDlg.
	/// </summary>
	private static GameSprite[]			imgslot;
	private static p_team.Tnk[]			tnkslot;
	private static p_team.Amy[]			amyslot;

	//星ダイアログ
	private class Stdy{
		private int m_sId;			//番号
		private Vector2 m_pos;		//表示位置
		private Vector2 m_go2;		//こんな位置に行く
		private int m_page;			//所属するページ
		private float m_scale;		//拡大率（星の本体）

		private GameSprite[] m_spr;
		private GameText[] m_txt;

		/// <summary>
		/// The start position depends on the row's page. Rows on the current page start right of
		/// their slot, staggered 100 per row: row 3 on page 0 starts at 0+500+300 = 800. Rows on
		/// earlier pages start at -960 and rows on later pages at 960.
		/// </summary>
		public Stdy( int sId, Vector2 pos ){
			m_sId	= sId;
			m_go2 = m_pos = pos;
			m_page	= m_sId/p_main.STDY_SET;
			//						↓出現位置（イン←左、アウト→右）
			if( m_page == p_main.s_stdyPage ){	//このページ
				m_pos.x += 500 + (sId%p_main.STDY_SET)*100;	//←右にオフセットする
			}else if( m_page < p_main.s_stdyPage ){
				m_pos.x = -960;
			}else{
				m_pos.x = 960;
			}

			//背景
			m_spr = new GameSprite[2];
			// Created with no parent, so these sprites are not scaled with objDlg and must be
			// freed by destroyStdy.
			m_spr[0] = new GameSprite( "stdy_bar", "Dlg", new Vector3( m_pos.x, m_pos.y, 0 ), null, null );
			//スタンプ
			if( GameUtil.getRecord( 340+m_sId ) == 2 ){
				m_spr[1] = new GameSprite( "stdy_stmp", "Dlg", new Vector3( m_pos.x, m_pos.y, -5 ), null, null );
			}

			//テキスト
			m_txt = new GameText[1];
			string s = GameUtil.getTextResouce( "j_stg_stdy", m_sId );
			// The label is the fourth '|'-separated field, so each j_stg_stdy line needs at least
			// four fields.
			string[] st = s.Split('|');
			m_txt[0] = new GameText( st[3], m_pos.x+STDY_TXT_OFFX, m_pos.y, 2 );

			m_scale = 1;
		}
		/// <summary>
		/// Returns null so the caller can clear its reference in the same statement.
		/// </summary>
		public Stdy destroyStdy(){
			m_spr = GameSprite.DestroyAry( m_spr );
			m_txt = GameText.DestroyAry( m_txt );
			return null;
		}
		/// <summary>
		/// Returns true once a tap has started a scene change; the caller must stop iterating,
		/// because the list is destroyed.
		/// </summary>
		public bool update(){
			float mv = 2000;					//移動速度
			// The target X follows the current page. On page 1, page-0 rows head to -480 and
			// page-1 rows to 0, moving at 2000 units per second.
			m_go2.x = (m_page-p_main.s_stdyPage) * 480;	//表示位置
			m_pos = Vector2.MoveTowards( m_pos, m_go2, mv*Time.deltaTime );

			int tx = (int)m_pos.x;
			int ty = (int)m_pos.y;
			int tw = m_spr[0].getWidth();
			int th = m_spr[0].getHeight();
			// Releasing on a row stores its id in record 11 and 5 in record 10, then switches to
			// scene 2.
			if( GameUtil.isTouchEventCenter(GameUtil.TOUCH_END, tx,ty,tw,th) ){	//指つ離された
				GameUtil.playSE("se_explosion");
				GameUtil.setRecord( 11, m_sId );
				GameUtil.setRecord( 10, 5 );
				p_main.changeScene( 2 );

				return true;
			}else if( GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS, tx,ty,tw,th) ){
				// Pressing enlarges the row to 1.2; otherwise it eases back to 1 at 1 unit per
				// second.
				m_scale = 1.2f;
			}else{
				m_scale = GameUtil.MoveTowards( m_scale, 1, Time.deltaTime );
			}

			for( int i = 0; i < m_spr.Length; i++ ){
				if( m_spr[i] == null ) continue;
				m_spr[i].setPosXY( m_pos.x, m_pos.y );
				m_spr[i].setScale( m_scale );
			}
			for( int i = 0; i < m_txt.Length; i++ ){
				if( m_txt[i] == null ) continue;
				m_txt[i].setPosXY( m_pos.x+STDY_TXT_OFFX, m_pos.y );
				m_txt[i].setScale( m_scale );
			}

			return false;
		}
	}
	
	/// <summary>
	/// Exists only while DLG_STDY_LIST is open.
	/// </summary>
	private static List<Stdy>	lstStdy;

	/// <summary>
	/// Creates the root object, applies the per-ID settings, builds the sprites and text, then
	/// calls updateDlg once to start the pop-in from scale 0.
	/// </summary>
	public static void initDlg( int dlgId, int arg=-1 ){
		objDlg = new GameObject();
		objDlg.transform.localPosition = new Vector3( 0,0,0 );
		objDlg.name = "Dlg";

		s_digScl = 0;			//ダイアログだんだん拡大
		s_dlgId  = dlgId;
		// When yn is set, only the btny button is created; x = 0 then centres it.
		bool yn = false;	//はい・いいえ（はいだけ）
		s_useLR = false;	//左右ボタンを使用する
		string icn	= null;	//表面に表示するアイコン
		string icns	= null;	//スプライトアニメーション
		string s	= null;	//表示文字列
		dlgTxt		= null;
		string btny	= "btn_yes";
		string btnn	= "btn_cancel";

		//ダイアログの位置
		int ox = 0;			//基準位置からのオフセット
		int oy = 0;
		float sx = 1;		//大きさ
		float sy = 1;
		// With two buttons, yes sits at x and cancel at -x, so -80 and 80 by default.
		int x = -80;		//ボタン位置
		int y =-80;

		switch( dlgId ){
			case DLG_ESCAPE:
			case DLG_DELETEMAP:
			case DLG_DELREADMAP:
			case DLG_RANDOMMAP:
			case DLG_DEL_TEAM:
			case DLG_RND_TEAM:
				// Confirmation dialogs keep the defaults: two buttons and text from j_dlg by ID.
				break;
			case DLG_NOTHING_TEAM:
			case DLG_STGNAME_NONE:
			case DLG_QR_ERROR:
				yn = true;
				x = 0;
				break;
			case DLG_ARA_COMP:	//ステージクリア
				GameUtil.stopBGM();
				GameUtil.playJGL("jgl_clear");
				yn = true;
				x = 0;
				// The area name from arg is prepended to the dialog text.
				s = GameUtil.getTextResouce( "j_name_ara", arg) + GameUtil.getTextResouce( "j_dlg", dlgId );
				break;
			case DLG_OPEN_GET:	// 宝箱に触った場合
				icn = "btn_stg_get0";
				GameUtil.stopBGM();
				GameUtil.playJGL("se_1UP");
				yn = true;
				x = 0;
				break;
			case DLG_LOST_GET:	//ゲームオーバー
				icn = "btn_stg_get0";
				GameUtil.stopBGM();
				GameUtil.playJGL("jgl_gameover");
				yn = true;
				x = 0;
				break;
			case DLG_GET_MSG:	//戦車入手
				GameUtil.stopBGM();
				GameUtil.playJGL("se_itemget");
				icn = "btn_tnk" + arg;
				yn = true;
				x = 0;
				// The leading newlines push the text below the icon, which sits at Y 70.
				s = "\n\n\n" + p_team.tankName(arg) + GameUtil.getTextResouce( "j_dlg", dlgId );
				break;
			case DLG_TNK_STOCK0:
				GameUtil.stopBGM();
				GameUtil.playJGL("se_itemget");
				icn = "btn_tnk0";
				yn = true;
				x = 0;
				break;
			case DLG_TKT_ASK_MOVIE:
				GameUtil.stopBGM();
				GameUtil.playJGL("se_itemget");
				icn = "tkt_icn";
				break;
			case DLG_TKT_NETWORK_NONE:
				GameUtil.stopBGM();
				GameUtil.playJGL("se_itemget");
				icn = "tkt_icn";
				yn = true;
				x = 0;
				break;
			case DLG_ASK_PLAY:
				// p_team.initSlot fills these slots under objDlg, so the team preview scales with
				// the dialog.
				imgslot	= new GameSprite[95];
				tnkslot	= new p_team.Tnk[10];
				amyslot	= new p_team.Amy[10];
				p_team.initSlot( imgslot, tnkslot, amyslot, objDlg );
				// ox is added to the window's Y, not its X; oy shifts the main text.
				ox = 65;
				oy =-75;
				y = -90;
				sx = 1.45f;
				sy = 1.55f;
				break;

			case DLG_STDY_LIST:	//星リスト
				ox = 0;
				oy = 168;
				sx = 1.45f;
				sy = 2.0f;
				s_useLR = true;
				yn = true;
				x = 180;
				y = -205;
				btny = "trl_clos";
				lstStdy = new List<Stdy>();
				// Rows are laid out as px = 480*(i/8) and py = 160-45*(i%8); row 9 gives (480,
				// 115).
				for( int i = 0; i < p_main.STDY_NUM; i++ ){
					float px = 0   + 480*(i/p_main.STDY_SET);
					float py = 160 -  45*(i%p_main.STDY_SET);
					lstStdy.Add( new Stdy( i, new Vector2( px,py ) ) );
				}
				break;
			case DLG_STDY_GET:	//コースクリアして、星を得た場合
				GameUtil.stopBGM();
				GameUtil.playJGL("se_itemget");
				yn = true;
				x = 0;
				string helf = string.Empty;
				// arg below 200 is a tank number. From 200 up it is an ally index arg-200, whose
				// animation name comes from TBL_AMYPRM[index, 0] minus 1.
				if( arg < 200 ){	//戦車
					icn = "btn_tnk" + arg;
					helf = p_team.tankName(arg);
				}else{				//援軍
					int anum = arg-200;
					helf = GameUtil.getTextResouce( "j_name_amy", anum );
					int ak = def.TBL_AMYPRM[anum, 0];			//アニメGUID
					icn = "rslt_amy";
					icns = "anm"+(ak-1);
				}
				s = GameUtil.getTextResouce( "j_dlg", dlgId );
				// The _STDYGET_ placeholder in the text is replaced with the unit's name.
				s = s.Replace( "_STDYGET_", helf );
				break;
		}

		// Arrays have 7 slots when page arrows are used and 5 otherwise; the icon slot stays null
		// without an icon.
		int dlgNum = (s_useLR) ? 7 : 5;
		dlg = new GameSprite[dlgNum];
		if( yn ){
			dlg[DLG_BTN+0] =  new GameSprite( btny, "Dlg", new Vector3(x,y, 0), null, objDlg );
		}else{
			dlg[DLG_BTN+0] =  new GameSprite( btny, "Dlg", new Vector3(x,y, 0), null, objDlg );
			dlg[DLG_BTN+1] =  new GameSprite( btnn, "Dlg", new Vector3(-x,y, 0), null, objDlg );
		}
		if( s_useLR ){
			dlg[DLG_BTN+2] =  new GameSprite( "btn_l", "Dlg", new Vector3(DLG_LR_X,DLG_LR_Y, 0), null, objDlg );
			dlg[DLG_BTN+3] =  new GameSprite( "btn_r", "Dlg", new Vector3(-DLG_LR_X,DLG_LR_Y, 0), null, objDlg );
		}


		// The window sits at z 15 and the 480x1440 dimming fill at z 20, both behind the buttons
		// at z 0.
		dlg[DLG_WND] =  new GameSprite( "i_window", "Dlg", new Vector3(0,0+ox, 15), null, objDlg );
		dlg[DLG_WND].setScale( sx,sy );

		dlg[DLG_FIL] = GameSprite.fillRect( "Dlg", new Vector3(0,0, 20), 480, 1440,0,null );
		dlg[DLG_FIL].setAlpha(0.7f);

		if( icn != null ){
			dlg[DLG_ICN] =  new GameSprite( icn, "Dlg", new Vector3(0,70, 0), icns, objDlg );
		}

		// IDs that set no text use line dlgId of j_dlg.
		if( s == null ){
			s = GameUtil.getTextResouce( "j_dlg", dlgId );
		}
		if( s_dlgId == DLG_STDY_LIST ){
			dlgTxt = new GameText[2];
			// The page label reads "1/2" or "2/2".
			dlgTxt[1] = new GameText( string.Empty+(s_stdyPage+1)+"/"+(STDY_PAGE_LAST+1), 0,DLG_LR_Y, 4 );
		
		}else{
			dlgTxt = new GameText[1];
		}
		dlgTxt[0] = new GameText( s, 0,40+oy, 4 );

		updateDlg();
	}

	/// <summary>
	/// Reads s_dlgId before resetting it, so the extra per-type cleanup matches the dialog being
	/// closed.
	/// </summary>
	public static void destroyDlg(){
		dlg = GameSprite.DestroyAry( dlg );
		dlgTxt	= GameText.DestroyAry( dlgTxt );

		if( s_dlgId == DLG_ASK_PLAY ){
			imgslot	= GameSprite.DestroyAry( imgslot );
			for( int i = 0; i < 10; i++ ){
				if( tnkslot[i] != null ){
					tnkslot[i] = tnkslot[i].Destroy();
				}
				if( amyslot[i] != null ){
					amyslot[i] = amyslot[i].Destroy();
				}
			}
			tnkslot = null;
			amyslot = null;
		}else if( s_dlgId == DLG_STDY_LIST ){
			// Frees each row's sprites and text before dropping it from the list.
			while( lstStdy.Count > 0 ){
				lstStdy[0] = lstStdy[0].destroyStdy();
				lstStdy.RemoveAt(0);
			}
			lstStdy = null;
		}

		s_dlgId = -1;
		Destroy( objDlg );
	}

	//入力待ち
	public static bool showDlg(){
		return s_dlgId != -1;
	}

	/// <summary>
	/// Runs once a frame while a dialog exists and returns false only when there is none. It
	/// finishes the pop-in, updates any embedded content, then checks the buttons.
	/// </summary>
	public static bool updateDlg(){
		if( dlg == null ) return false;

		// The scale grows 5 per second, so it reaches full size in about 0.2 s. Text stays hidden
		// and no input is read until then.
		if( s_digScl < 1 ){
			s_digScl = GameUtil.MoveTowards( s_digScl, 1, 5.0f*Time.deltaTime );
			objDlg.transform.localScale = new Vector3( s_digScl,s_digScl, 1 );
			dlg[DLG_FIL].setAlpha(0.7f*s_digScl);
			for( int i = 0; i < dlgTxt.Length; i++ ){
				dlgTxt[i].setActive( s_digScl >= 1 );
			}

			return true;
		}

		if( s_dlgId == DLG_ASK_PLAY ){
			p_team.updateSlot( imgslot, tnkslot, amyslot );
		}else if( s_dlgId == DLG_STDY_LIST ){
			for( int i = 0; i < lstStdy.Count; i++ ){
				if( lstStdy[i].update() ){
					destroyDlg();
					return true;
				}
			}
		}

		// Checks 2 buttons, or 4 with page arrows.
		int max = (s_useLR) ? 4 : 2;
		for( int i = 0; i < max; i++ ){
			if( dlg[DLG_BTN+i] == null ) continue;
			int tx = (int)dlg[DLG_BTN+i].getPosX();
			int ty = (int)dlg[DLG_BTN+i].getPosY();
			int tw = dlg[DLG_BTN+i].getWidth();
			int th = dlg[DLG_BTN+i].getHeight();
			// The arrows use a fixed 60x40 hit box at ±100 because their sprites wobble. Each
			// arrow is hidden at its page bound.
			if( i == 2 ){
				tx = -100;
				tw = 60;
				th = 40;
				dlg[DLG_BTN+i].setActive( s_stdyPage > STDY_PAGE_FAST );
			}else if( i == 3 ){
				tx = 100;
				tw = 60;
				th = 40;
				dlg[DLG_BTN+i].setActive( s_stdyPage < STDY_PAGE_LAST );
			}
			// Hidden arrows are skipped, so the page cannot go past either bound.
			if( !dlg[DLG_BTN+i].getActive() ) continue;

			if( GameUtil.isTouchEventCenter(GameUtil.TOUCH_END, tx,ty,tw,th) ){	//指つ離された
				switch( i ){
					case 0:
						GameUtil.playSE("se_btn_ok");
						// The yes action is handed to the owning scene through its s_execFunction;
						// IDs not listed just close.
						switch( s_dlgId ){
							case DLG_ESCAPE:		p_play.s_execFunction = p_play.FUNC_ESCAPE;	break;
							case DLG_DELETEMAP:		p_edit.s_execFunction = p_edit.FUNC_DELETEMAP;	break;
							case DLG_DELREADMAP:	p_edit.s_execFunction = p_edit.FUNC_DELETEMAP;	break;
							case DLG_RANDOMMAP:		p_edit.s_execFunction = p_edit.FUNC_RANDOMMAP;	break;
							case DLG_DEL_TEAM:		p_team.s_execFunction = p_team.FUNC_DEL_TEAM;	break;
							case DLG_RND_TEAM:		p_team.s_execFunction = p_team.FUNC_RND_TEAM;	break;
							case DLG_NOTHING_TEAM:	changeScene(5);				break;
							case DLG_TKT_ASK_MOVIE:	p_slct.s_execFunction = p_slct.FUNC_TKT_RECOVER;	break;
							case DLG_ASK_PLAY:		p_slct.s_execFunction = p_slct.FUNC_GO2_PLAY;	break;
						}
						destroyDlg();
						break;
					case 1:
						GameUtil.playSE("se_btn_ok");
						destroyDlg();
						break;
					// Only the page number changes here; each Stdy row moves to the new page in
					// its own update.
					case 2:case 3:
						GameUtil.playSE("se_btn_ok");
						if( i == 2 ){
							s_stdyPage--;
						}else{
							s_stdyPage++;
						}
						dlgTxt[1].setText( string.Empty+(s_stdyPage+1)+"/"+(STDY_PAGE_LAST+1) );
						break;
				}
				// Stops after the first released button, so one press is handled per frame.
				break;
			}else if( GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS, tx,ty,tw,th) ){
				dlg[DLG_BTN+i].setScale( 1.2f );
				dlg[DLG_BTN+i].setColor( 0xaaaaaa );
			}else{
				if( 2 <= i && i <= 3 ){
					// Arrows swing ±10 around ±100.
					float xx = DLG_LR_X + Mathf.Sin(Time.time*5.0f) *10;	//ゆらゆら震わせる
					if( 3 == i ) xx *= -1;
					dlg[DLG_BTN+i].setPosXY( xx, DLG_LR_Y );
				}
				dlg[DLG_BTN+i].setScaleGo2One(Time.deltaTime);
				dlg[DLG_BTN+i].setColor( 0xffffff );
			}
		}


		return true;
	}


	///////////////////////////////////////////////////////////////////////チュートリアル↓
	private static GameObject	trlObj;
	private static GameSprite[]	trlSpr;
	private static GameText		trlTxt;

	private static string[]		trlAry;		//演出内容
	private static int			trlId = -1;	//演出ID
	private static int			trlStep = -1;	//演出ステップ
	private static float		trlScl;		//x0→x1に移動したらtrlテキスト表示開始
	/// <summary>
	/// Seconds left in a scripted pause, counted down by updateTrl; other code can set it to pause
	/// the tutorial.
	/// </summary>
	public static float			trlWait;	//一度演出を止めたいときはこの値を移動する
	public static bool			trlExec1freme;//trlWaitに値を設定しても一度は反映させておきたい場合に対応
	/// <summary>
	/// Side of the balloon (-1 left, 1 right); it offsets the character and the next button by
	/// 160*trlPos.
	/// </summary>
	public static int			trlPos;

	private static Vector2		trlBtnPos;	//btn移動ボタンの移動後、最終的な位置
	private static Vector2		trlArwPos;
	private static int			trlBtnMove;
	public  static int			trlActiveBtn;	//指定した戦車ボタンのみ連打できる
	//何か押すと以降文字スクロール
	private static string		trlViw;		//表示文字
	private static string		trlOrg;		//元
	private static float		trlCnt;		//表示し終わってからの時間カウントアップ
	private static bool			trlTouchGame;	//トラベースは演出を止めない。それ以外は止めている
	private static int			trlTrg;		//トリガー

	/// <summary>
	/// Starts the tutorial for tId when none is running and record 310+tId is still 0, returning
	/// true. While one runs it returns updateTrl's result whatever tId is passed.
	/// </summary>
	public static bool chkTutorial( int tId ){
		if( trlObj == null && GameUtil.getRecord( 310+tId ) == 0 ){
			initTrl( tId );						//チュートリアルを始める
			return true;
		}else if( trlObj != null ){
			return updateTrl();
		}
		return false;
	}


	/// <summary>
	/// Loads resource "j_trl0"+tId (tId 4 gives "j_trl04") and splits it into step lines. The
	/// character sprite has no parent, so trlObj's pop-in scale does not apply to it.
	/// </summary>
	public static void initTrl( int tId ){
		Debug.Log( "initTrl:" + tId );

		trlObj = new GameObject();
		trlObj.transform.localPosition = new Vector3( 0,0,0 );
		trlObj.name = "Trl";

		trlStep = 0;
		trlScl = 0;
		trlPos = 1;

		trlId = tId;
		trlActiveBtn = -1;

		string s = GameUtil.getTextResouce( "j_trl0"+tId );
		trlAry = s.Split( '\n' );

		trlSpr = new GameSprite[4];

		//背景
		trlSpr[0] = new GameSprite( "trl_wnd", "Dlg", new Vector3(0,0,0), null, trlObj );
		//ヒロイン
		trlSpr[1] = new GameSprite( "trl_gid0", "Dlg", new Vector3(0,0,-5), null, null );
		//ボタン
		trlSpr[2] = new GameSprite( "trl_next", "Dlg", new Vector3(0,0,-5), null, trlObj );
		//矢印
		trlSpr[3] = new GameSprite( "trl_arw", "Dlg", new Vector3(0,0,-5), null, trlObj );
		trlSpr[3].setActive( false );

		//テキスト
		trlTxt = new GameText( string.Empty, 0,0, 16 );
		trlTxt.setFontColor( 0 );

		trlObj.transform.localScale = new Vector3( trlScl,trlScl, 1 );
		trlTxt.setActive(false);
		// -999 marks the arrow as unset; ammTrl hides it while this holds.
		trlArwPos.x = -999;

		setTrlStep();
	}

	/// <summary>
	/// Runs script line trlStep. Past the last line it marks record 310+trlId done and destroys the
	/// overlay. Instant commands advance and recurse to the next line in the same call.
	/// </summary>
	private static bool setTrlStep(){
		if( trlStep >= trlAry.Length ){
			GameUtil.setRecord( 310+trlId, 1 );			//このマップはチュートリアル済
			destroyTrl();
			return false;
		}

		string[] st = trlAry[trlStep].Split(',');
		// "wait,secs" hides the balloon, character, button and text; updateTrl counts trlWait down
		// and then runs the next line.
		if( st[0] == "wait" ){
			trlWait = int.Parse( st[1] );
			trlSpr[0].setActive(false);
			trlSpr[1].setActive(false);
			trlSpr[2].setActive(false);
			trlTxt.setActive(false);
			trlCnt = 0;
			trlExec1freme = true;
			trlStep++;
			return false;
		}else if( st[0] == "showmap" ){
			trlSpr[0].setActive(false);	//吹き出しを非表示
			trlTxt.setActive(false);
			trlStep++;
			return true;
		}else if( st[0] == "abtn" ){
			trlActiveBtn = int.Parse( st[1] );
			trlStep++;
			return setTrlStep();
		}else if( st[0] == "pos_l" ){
			trlPos = -1;
			trlStep++;
			return setTrlStep();
		}else if( st[0] == "pos_r" ){
			trlPos = 1;
			trlStep++;
			return setTrlStep();
		}else if( st[0] == "tnkdir" ){		//戦車角度変更
			int k	= int.Parse( st[1] );
			int ang	= int.Parse( st[2] );
			// Needs p_play.lstTnk to hold tank k, so it only works during play.
			p_play.lstTnk[k].m_dir = ang;
			GameUtil.playSE("se_btn_ok");
			trlStep++;
			return setTrlStep();
		}else if( st[0] == "arw" ){			//矢印
			trlArwPos.x = int.Parse( st[1] );
			trlArwPos.y = int.Parse( st[2] );
			trlStep++;
			return setTrlStep();
		}

		trlSpr[0].setActive(true);
		trlSpr[1].setActive(true);
		trlSpr[2].setActive(true);
		trlTxt.setActive(true);

		// A message line is x,y,button,bx,by,text. The text must be field 5 even when bx and by
		// are unused, and it cannot contain commas because of the split.
		int x		= int.Parse( st[0] );
		int y		= int.Parse( st[1] );
		trlSpr[0].setPosXY( x, y );
		trlSpr[1].setPosXY( x+160*trlPos, y-175 );
		// The three touch-gesture button types share one sprite.
		if( st[2] == "tbgn" || st[2] == "tend" || st[2] == "tfrk" ){
			trlSpr[2].setSprite( "trl_tbgn" );
		}else{
			trlSpr[2].setSprite( "trl_"+st[2] );
		}
		// "next" and "clos" place the button relative to the balloon, at (x+160*trlPos, y-280),
		// and fire on release.
		if( st[2] == "next"  || st[2] == "clos" ){
			trlBtnPos.x	= x+160*trlPos;
			trlBtnPos.y	= y-280;
			trlTrg = GameUtil.TOUCH_END;
		}else{
			trlBtnPos.x	= int.Parse( st[3] );
			trlBtnPos.y	= int.Parse( st[4] );
		}
		trlSpr[2].setPosXY( trlBtnPos.x, trlBtnPos.y );
		trlSpr[2].setActive( false );

		trlBtnMove = 0;
		// trlBtnMove sets the animation in ammTrl and whether input goes to the game-touch check:
		// 0 wobble, 1 bounce, 2 slide.
		if( st[2] == "tbgn" ){
			trlTrg = GameUtil.TOUCH_BEGAN;
			trlBtnMove = 1;
		}else if( st[2] == "tend" ){
			trlTrg = GameUtil.TOUCH_END;
			trlBtnMove = 1;
		}else if( st[2] == "tfrk" ){
			// -99 matches no touch event, so only the swipe test below can complete this step.
			trlTrg = -99;	//disable
			trlBtnMove = 2;
		}else if( st[2] == "clos" ){
			trlBtnMove = 1;
		}

		// '^' in the script becomes a line break.
		trlOrg = st[5] = st[5].Replace("^","\n");
		trlViw = string.Empty;
		trlTxt.setPosXY( x -130 -30*trlPos, y -27 );
		trlTxt.setText( trlViw );

		// Any moving-button type sends input to the distance/swipe check instead of the rectangle
		// tap.
		trlTouchGame = trlBtnMove != 0;
		trlCnt = 0;

		trlStep++;

		return true;
	}

	/// <summary>
	/// Also clears trlActiveBtn; the character sprite is freed with the array, since it has no
	/// parent.
	/// </summary>
	public static void destroyTrl(){
		trlActiveBtn = -1;
		trlSpr = GameSprite.DestroyAry( trlSpr );
		trlTxt	= GameText.DestroyTxt( trlTxt );
		Destroy( trlObj );
		trlObj = null;
	}


	/// <summary>
	/// Per frame, in this order: a scripted wait, the pop-in, the typing text, then the button
	/// check.
	/// </summary>
	public static bool updateTrl(){
		if( trlSpr == null ) return false;

		// Returns false while waiting; when the wait ends it runs the next line.
		if( trlWait > 0 ){
			trlWait -= Time.deltaTime;
			if( trlWait <= 0 ){
				setTrlStep();
				return true;
			}
			return false;
		}

		if( trlScl < 1 ){
			trlScl = GameUtil.MoveTowards( trlScl, 1, 5.0f*Time.deltaTime );
			trlObj.transform.localScale = new Vector3( trlScl,trlScl, 1 );
			trlTxt.setActive( trlScl >= 1 );
			return true;
		}

		//文章を徐々に
		if( trlViw != trlOrg ){
			// Shows 20 characters per second, so 10 characters after 0.5 s. A release anywhere in
			// the 480x720 area shows the full text at once.
			int xx = (int)(trlCnt *20);
			if( GameUtil.isTouchEventCenter(GameUtil.TOUCH_END,0,0, 480,720) ){
				trlViw = trlOrg;
				trlTxt.setText( trlViw );
				return true;
			}

			trlViw = trlOrg.Substring( 0, Mathf.Min( xx, trlOrg.Length ) );
			trlTxt.setText( trlViw );
		}
		// The button appears only once the whole text is shown.
		trlSpr[2].setActive( trlViw == trlOrg );

		int tx = (int)trlBtnPos.x;
		int ty = (int)trlBtnPos.y;
		// The hit box is 20 larger than the button sprite.
		int tw = trlSpr[2].getWidth() +20;
		int th = trlSpr[2].getHeight()+20;	//サイズをボタンより大きくしておく

		ammTrl();

		if( !trlSpr[2].getActive() ){
			trlCnt += Time.deltaTime;
			return true;
		}
		// Completes when the trigger event lands within 20 of the button. For "tfrk" it completes
		// when the touch began within 20 and moveTouchEventDir(30) returns 3.
		if( trlTouchGame ){
			trlCnt += Time.deltaTime;
			int kb = 20;
			if(    GameUtil.isTouchEventDist( trlTrg, tx,ty, kb ) 
				|| ( trlTrg == -99
				  && Vector2.Distance(GameUtil.touchBgn,new Vector2( tx,ty )) < 20
				  && GameUtil.moveTouchEventDir(30) == 3  ) ){		//成立
				GameUtil.playSE("se_btn_ok");
				setTrlStep();
				return false;
			}

			return true;
		}else{
			// Tap steps advance on a release inside the enlarged rectangle.
			if( GameUtil.isTouchEventCenter(GameUtil.TOUCH_END, tx,ty,tw,th) ){
				GameUtil.playSE("se_btn_ok");
				setTrlStep();
				return true;
			}else if( GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS, tx,ty,tw,th) ){
				trlSpr[2].setScale( 1.2f );
				trlSpr[2].setColor( 0xaaaaaa );
			}else{
				ammTrl();
			}
		}
		trlCnt += Time.deltaTime;

		return true;
	}


	/// <summary>
	/// Animates the button around trlBtnPos and bobs the arrow, resetting scale and colour each
	/// call.
	/// </summary>
	private static void ammTrl(){
		float mx = 0;
		float my = 0;

		switch( trlBtnMove ){
			case 0:
				// Mode 0 swings ±8 in X. Mode 1 bounces 0–8 upward only, since negatives are
				// clipped. Mode 2 slides 0–20 at 30 units per second, repeating every 2/3 s.
				mx = 8*Mathf.Sin(Time.time*5.0f);	//ゆらゆら震わせる
				break;
			case 1:
				my = 8*Mathf.Sin(Time.time*10.0f);	//ゆらゆら震わせる
				if( my < 0 ) my = 0;
				break;
			case 2:
				mx = (Time.time * 30.0f) % 20.0f;	//スライド
				break;
		}
		trlSpr[2].setPosXY( trlBtnPos.x+mx, trlBtnPos.y+my );
		trlSpr[2].setScaleGo2One(Time.deltaTime);
		trlSpr[2].setColor( 0xffffff );

		//矢印
		mx = 0;
		my = 8*Mathf.Sin(Time.time*10.0f);	//ゆらゆら震わせる
		if( my < 0 ) my = 0;
		trlSpr[3].setPosXY( trlArwPos.x+mx, trlArwPos.y+my );
		trlSpr[3].setActive( trlArwPos.x != -999 );
	}

	//trlObjの存在を見る
	public static bool isTrl(){
		return ( trlObj != null );
	}
}
