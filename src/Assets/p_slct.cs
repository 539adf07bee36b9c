/*
 * Runs the stage-select map screen: six map pages scroll sideways, with stage buttons, reward
 * buttons, a play-ticket counter and an occasional flying kid that grants a ticket. Awake performs
 * the once-a-day reset, builds every sprite under one shared scroll object and queues at most one
 * info dialog. Update then polls the buttons each frame unless a tutorial step or dialog is
 * active. Progress, tickets and timers are read from and written to GameUtil records. Static state
 * (the scroll object, the page offset, the queued action and the reward flag) is shared between
 * the nested button classes and the static helpers.
 */
using UnityEngine;

public class p_slct : MonoBehaviour {
	/// <summary>
	/// Each page is 420 units wide, and the scroll object's target x is PAGE_W times the page, so
	/// page 2 targets x = -840.
	/// </summary>
	private const int PAGE_W = -420;
	private const float SPEED_PAGE = 1000.0f;

	private const int TXT_TITL     = 0;
	private const int TXT_TKT_TIME = 1;

	//画像
	private const int IMG_FILL     = 0;
	private const int IMG_TITL     = 2;
	private const int IMG_SEA      = 3;
	private const int IMG_TKTBLN   = 4;
	private const int IMG_TKTICN   = 5;
	private const int IMG_LND      = 10;
	private const int IMG_ROOT_STG = 16;

	/// <summary>
	/// Slots 16..74 hold the 59 paths linking consecutive stages, 76..81 the reward-button paths
	/// and 136..141 the page decorations.
	/// </summary>
	private const int IMG_ROOT_GET = 76;
	private const int IMG_OBJECT   = 136;
	private const int IMG_NUM      = 196;
	private GameSprite[] img;
	private GameSprite[] btn;
	private GameText[] txt;

	//ボタン関連
	private const int BTN_EXIT = 0;
	private const int BTN_L    = 1;
	private const int BTN_R    = 2;
	private const int BTN_TEAM = 3;
	private const int BTN_STDY = 4;
	private const int BTN_NUM  = 5;

	private const float BTN_ARROW_X = -220;
	private const float BTN_ARROW_Y = 0;

	//ステージボタン
	private const int MAP_NUM    = 6;
	private const int STG_NUM    = MAP_NUM * 10;
	private const int GET_NUM    = 6;
	/// <summary>
	/// Parent of every page-relative object; static so the nested classes can add its x offset to
	/// their own positions.
	/// </summary>
	static GameObject objScroll;
	StgBtn[] stgBtn;
	GetBtn[] getBtn;

	//ステージボタンの状態
	private const int STG_CLER = 0;
	private const int STG_CRNT = 1;
	private const int STG_LOCK = 2;

	//獲得ボタンの状態
	private const int GET_OPEN = 0;
	private const int GET_WAIT = 1;
	private const int GET_LOCK = 2;
	private const int GET_ENMY = 3;
	private const int GTYP_1DAY = 5;

	//Kidの状態
	private const int KS_FREE = 0;
	private const int KS_ROLL = 1;
	private const int KS_DISA = 2;

	//記録番号
	private const int REC_EVENT     = 10;
	private const int REC_STAGE     = 11;
	private const int REC_MISSION   = 12;
	private const int REC_PAGE      = 16;
	private const int REC_MAP_INFO  = 18;
	private const int REC_LOST_INFO = 19;
	private const int REC_OPEN_INFO = 20;
	private const int REC_LUCKY     = 21;
	private const int REC_TODAY     = 22;
	private const int REC_1DAY_DONE = 24;
	private const int REC_TICKET    = 25;
	private const int REC_TKT_LAST  = 26;
	private const int REC_AD_CNT    = 28;
	private const int REC_GAIN      = 50;
	private const int REC_GACHA     = 290;
	private const int REC_VOICE     = 340;

	//ダイアログ番号
	private const int DLG_OPEN_GET    = 8;
	private const int DLG_LOST_GET    = 9;
	private const int DLG_GACHA_GET   = 10;
	private const int DLG_MAP_ADD     = 11;
	private const int DLG_TKT_NG      = 14;
	private const int DLG_TKT_OFFLINE = 15;
	private const int DLG_STG_START   = 16;
	private const int DLG_STDY_VOICE  = 17;
	private const int DLG_STDY_AMYGET = 18;

	//シーン番号
	private const int SCENE_TITLE  = 0;
	private const int SCENE_PLAY   = 2;
	private const int SCENE_TEAM   = 5;

	//タッチイベント
	private const int EVT_UPON  = 1;
	private const int EVT_HOLD  = 2;
	private const int EVT_TOUCH = 3;

	private const int TXT_ANCHOR_CENTER = 4;

	//チケット
	private const int MAX_TKT = 5;

	Kid kid;

	//ぺーじテーブル
	static  float pageOffX = 0;

	//選択後の動作定義
	public const int FUNC_TKT_RECOVER = 1;
	public const int FUNC_GO2_PLAY = 2;
	public const int FUNC_STDYGET = 3;
	/// <summary>
	/// Action queued for Update to run once no dialog is active; Update resets it to -1 after
	/// running it.
	/// </summary>
	public static int s_execFunction;
	/// <summary>
	/// Set while a rewarded video was started for a ticket; Update grants the ticket when the video
	/// reports a start.
	/// </summary>
	public static bool s_reqestTkt;

	#region //int[page * 10 + sel]
	/// <summary>
	/// Each row is one page: columns 0..9 give the grid slot of that page's ten stages in play
	/// order, column 10 the reward button and column 11 the decoration.
	/// </summary>
	static int[,] TBL_BTNPOS = new int[MAP_NUM, 12]{
		{  0,  1,  2,  5,  4,  6,  9, 10,  7, 11,  3,  8 },
		{  9,  6,  7, 10,  8,  4,  3,  0,  1,  2, 11,  5 },
		{  0,  3,  6,  9,  7,  4,  1,  2,  5,  8, 10, 11 },
		{  6,  9, 10,  7,  8,  4,  3,  0,  1,  5, 11,  2 },
		{  3,  0,  1,  4,  5,  7,  6,  9, 10, 11,  2,  8 },
		{  9, 10, 11,  8,  7,  3,  0,  1,  5,  2,  6,  4 }
	};

	/// <summary>
	/// Cooldown in seconds after each reward gacha, indexed by reward type 0..4 (30 minutes up to 8
	/// hours).
	/// </summary>
	static int[] TBL_GETWAIT = new int[]{ 
		30 * 60, 60 * 60, 2 * 60 * 60, 4 * 60 * 60, 8 * 60 * 60
	};

	/// <summary>
	/// REC_MISSION value at or above which each reward type unlocks; type 5, the daily stage,
	/// unlocks at 55.
	/// </summary>
	static int[] TBL_GETOPEN = new int[]{
		5, 15, 25, 35, 45, 55
	};

	//ガチャのスケール
	static int[,] TBL_GETGACHA = new int[5, 5]{
		{ 0, 0, 1, 1, 2 },
		{ 0, 1, 1, 2, 3 },
		{ 1, 2, 2, 3, 4 },
		{ 2, 3, 4, 4, 4 },
		{ 4, 4, 4, 5, 5 },
	};

	#endregion

	private int seaAnm = 0;

	#region //ボタン系
	class StgBtn{
		private int m_state = 0; //0:CLER 1:CRNT 2:LOCK
		private int m_no = 0;
		private float m_scale = 1.0f;
		private GameSprite[] m_spr;
		private GameObject m_obj;

		public StgBtn(int no, int state, int x, int y, GameObject parentObj = null){
			m_no = no;
			m_state = state;
			m_scale = 1.0f;
			m_obj = new GameObject();
			m_obj.name = "StgBtn:" + no;
			if(parentObj != null){
				m_obj.transform.parent = parentObj.transform;
			}

			m_obj.transform.localPosition = new Vector3(x, y, 0);

			m_spr = new GameSprite[4];
			// Only cleared stages get the clear frame; current and locked stages share the lock
			// frame and differ by the overlay below.
			string sprName = (m_state == STG_CLER)? "btn_stg_clear" : "btn_stg_lock";
			// Shown number is one-based, split into two digits: stage 9 shows "1" and "0".
			int g = m_no + 1;
			m_spr[0] = new GameSprite(sprName, "UI", new Vector3(0, 0, 0), null, m_obj);
			if(m_state == STG_LOCK){
				m_spr[1] = new GameSprite("i_lock", "UI", new Vector3(0, 2, -1), null, m_obj);
			}else{
				m_spr[1] = new GameSprite("i_num", "UI", new Vector3(-12, -10, -1), "anm" + (g / 10), m_obj);
				m_spr[2] = new GameSprite("i_num", "UI", new Vector3( 12, -10, -1), "anm" + (g % 10), m_obj);
			}

			m_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1);
		}

		public void DestroyStgBtn(){
			GameObject.Destroy(m_obj);
		}

		public Vector2 pos(){
			return new Vector2(m_obj.transform.localPosition.x, m_obj.transform.localPosition.y);
		}

		/// <summary>
		/// Tapping an unlocked stage needs a ticket and a valid team; it stores the stage number
		/// with event 0 and opens the start dialog rather than starting play directly.
		/// </summary>
		public void update(){
			if(m_state == STG_LOCK){ return; }

			int x = (int)m_obj.transform.position.x;
			int y = (int)m_obj.transform.position.y;
			int w = m_spr[0].getWidth();
			int h = m_spr[0].getHeight();
			if(GameUtil.isTouchEventCenter(EVT_TOUCH, x, y, w, h)){
				GameUtil.playSE("se_btn_ok");
				if(chkTkt() && p_team.chkTeamOder()){
					GameUtil.setRecord(REC_STAGE, m_no);
					GameUtil.setRecord(REC_EVENT, 0);
					p_main.initDlg(DLG_STG_START, -1);
					
				}
			}else if(GameUtil.isTouchEventCenter(EVT_HOLD, x, y, w, h)){
				m_scale = 1.2f;
			}else if(m_state == STG_CRNT){
				// The current stage pulses between scales 1.0 and 1.4 so the next playable stage
				// stands out.
				m_scale = 1.2f + 0.2f * Mathf.Sin(Time.time * 5);
			}else{
				m_scale = GameUtil.MoveTowards(m_scale, 1.0f, Time.deltaTime);
			}
			m_obj.transform.localScale = new Vector3(m_scale, m_scale, 1);
		}
	}

	class GetBtn{
		private int m_state = 0; //0:OPEN 1:WAIT 2:LOCK 3:ENMY
		private int m_typ;
		private GameSprite[] m_spr;
		private GameText m_txt;
		private GameObject m_obj;
		private Vector2 m_hom;
		private float m_scale;

		public GetBtn(int typ, int x, int y, GameObject parentObj = null){
			m_typ = typ;
			m_scale = 1.0f;
			m_hom = new Vector2(x, y + 36);
			m_obj = new GameObject();
			m_obj.name = "GetBtn:" + typ;
			if(parentObj != null){
				m_obj.transform.parent = parentObj.transform;
			}

			m_obj.transform.localPosition = new Vector3(x, y, 0);

			m_spr = new GameSprite[2];
			string sprName = (m_typ == GTYP_1DAY)? "btn_stg_1day" : "btn_stg_get0";
			m_spr[0] = new GameSprite(sprName, "UI", new Vector3(0, 0, 0), null, m_obj);
			m_spr[1] = new GameSprite("i_lock", "UI", new Vector3(0, 2, -1), null, m_obj);

			m_txt = new GameText(string.Empty, x, y + 31, TXT_ANCHOR_CENTER);
			m_txt.setFontSize(20);
			m_txt.setFontColor(0);

			m_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1);

			chkState();
			m_txt.setActive(false);
		}

		public GetBtn DestroyGetBtn(){
			m_txt = GameText.DestroyTxt(m_txt);
			GameObject.Destroy(m_obj);
			return null;
		}

		/// <summary>
		/// Recomputes state every frame: locked below its unlock mission, then the daily-stage
		/// rules, then ENMY when no cooldown was ever set, OPEN once the cooldown time has passed,
		/// otherwise WAIT with a countdown.
		/// </summary>
		public void chkState(){
			// The label is not parented to the scroll object, so its x follows the scroll by hand.
			m_txt.setPosXY(m_hom.x + objScroll.transform.localPosition.x, m_hom.y);

			int lastSec = GameUtil.getRecord(REC_GACHA + m_typ);
			int nowSec = GameUtil.nowSec();

			if(GameUtil.getRecord(REC_MISSION) < TBL_GETOPEN[m_typ]){
				m_state = GET_LOCK;
				m_spr[1].setSprite("i_lock");
				m_spr[1].setActive(true);
			}else if(m_typ == GTYP_1DAY){ //1day
				if(GameUtil.getRecord(REC_1DAY_DONE) == 0){
					m_state = GET_OPEN;
					m_spr[1].setSprite("i_open");
					// (Time.time * 1.5) % 2 < 1 shows the icon for 2/3 s and hides it for 2/3 s
					// while it is on screen.
					m_spr[1].setActive((isInScreen() && ((Time.time * 1.5f) % 2 < 1)));
				}else{
					m_state = GET_WAIT;
					m_scale = 1;
					m_spr[1].setSprite("i_wait");
					m_spr[1].setActive(isInScreen());
					
					m_txt.setText("また明日");
					m_txt.setActive(!p_main.showDlg());
				}
			}else if(lastSec == 0){
				m_state = GET_ENMY;
				m_spr[1].setSprite("i_enmy");
				m_spr[1].setActive((isInScreen() && ((Time.time * 1.5f) % 2 < 1)));
			}else if(nowSec > lastSec){
				m_state = GET_OPEN;
				m_spr[1].setSprite("i_open");
				m_spr[1].setActive((isInScreen() && ((Time.time * 1.5f) % 2 < 1)));
			}else{
				m_state = GET_WAIT;
				m_scale = 1;
				m_spr[1].setSprite("i_wait");
				m_spr[1].setActive(isInScreen());

				// If the stored end time lies further ahead than the full cooldown, the wait is
				// cut to the cooldown and rewritten; e.g. type 0 with 5000 s left becomes 1800 s.
				int t = lastSec - nowSec;
				if(t > TBL_GETWAIT[m_typ]){
					t = TBL_GETWAIT[m_typ];
					GameUtil.setRecord(REC_GACHA + m_typ, nowSec + t);
				}
				m_txt.setText("あと" + GameUtil.set2hhmmss(t));
				m_txt.setActive(!p_main.showDlg());
			}

			m_txt.setActive((m_state == GET_WAIT && isInScreen() && !p_main.showDlg()));
		}
		/// <summary>
		/// Starts this type's cooldown before drawing, then adds the drawn character from the
		/// type's row of TBL_GETGACHA and shows the result dialog.
		/// </summary>
		void execGacha(){
			int nowSec  = GameUtil.nowSec();
			int wait    = TBL_GETWAIT[m_typ];
			GameUtil.setRecord(REC_GACHA + m_typ, nowSec + wait);
			
			//ガチャ当選
			int num = GameUtil.rnd(5);
			int amyNo = TBL_GETGACHA[m_typ, num];
			
			GameUtil.addRecord(REC_GAIN + amyNo, 1, 99);
			p_main.initDlg(DLG_GACHA_GET, amyNo);
		}

		/// <summary>
		/// Uses the home x plus the scroll offset, so only buttons on the visible page count as on
		/// screen (±240 of center).
		/// </summary>
		bool isInScreen(){
			float x = m_hom.x + objScroll.transform.localPosition.x;
			return (-240 < x && x < 240);
		}

		public void update(){
			chkState();
			if(m_state == GET_LOCK){ return; }
			
			int x = (int)m_obj.transform.position.x;
			int y = (int)m_obj.transform.position.y;
			int w = m_spr[0].getWidth();
			int h = m_spr[0].getHeight();
			if(m_state != GET_WAIT && GameUtil.isTouchEventCenter(EVT_TOUCH, x, y, w, h)){
				GameUtil.playSE("se_btn_ok");
				if(m_state == GET_OPEN){
					if(m_typ == GTYP_1DAY){ //1day
						if(chkTkt() && p_team.chkTeamOder()){
							// The daily stage is started as stage 55 with event 4; reward-type
							// stages below use their type number with event 3.
							GameUtil.setRecord(REC_STAGE, 55);
							GameUtil.setRecord(REC_EVENT, 4);
							p_main.initDlg(DLG_STG_START, -1);
						}
					}else{
						execGacha();
					}
				}else if(m_state == GET_ENMY){ //めぼしい獲物
					if(chkTkt() && p_team.chkTeamOder()){
						GameUtil.setRecord(REC_STAGE, m_typ);
						GameUtil.setRecord(REC_EVENT, 3);
						p_main.initDlg(DLG_STG_START, -1);
					}
				}
			}else if(m_state != GET_WAIT && GameUtil.isTouchEventCenter(EVT_HOLD, x, y, w, h)){
				m_scale = 1.2f;
			}else{
				m_scale = GameUtil.MoveTowards(m_scale, 1.0f, Time.deltaTime);
			}
			m_obj.transform.localScale = new Vector3(m_scale, m_scale, 1);
		}
	}

	class Kid{
		private int m_state = 0;
		private int m_typ;
		public  Vector2 m_pos;
		private float m_rot = 0;
		private GameSprite[] m_spr;

		public Kid(int x, int y, GameObject parentObj = null){
			m_typ = GameUtil.rnd(2);
			m_pos.x = x;
			m_pos.y = y;
			m_spr = new GameSprite[1];
			m_spr[0] = new GameSprite("skykid" + m_typ, "UI", new Vector3(m_pos.x, m_pos.y, -100), "anm0", parentObj);
			m_spr[0].setScale(1.5f);
			m_rot = 0;
		}

		public Kid DestroyKid(){
			m_spr = GameSprite.DestroyAry(m_spr);
			return null;
		}

		/// <summary>
		/// Drifts left 40 units/s; after the roll it flees at 240 units/s. Update destroys it once
		/// x passes -420.
		/// </summary>
		public void update(){
			float v = -40.0f;
			if(m_state == KS_DISA){
				v = v * 6;
			}
			m_pos.x += (Time.deltaTime * v);
			switch(m_state){
				case KS_FREE:
					int w = (int)(m_spr[0].getWidth() * 1.5f);
					int h = w;
					int x = (int)(m_pos.x + objScroll.transform.localPosition.x);
					// The hit box is shifted down by its own width and offset by the scroll,
					// matching where the scaled sprite is drawn.
					int y = (int)(m_pos.y - w);
					if(GameUtil.isTouchEventCenter(EVT_UPON, x, y, w, h)){
						m_state = KS_ROLL;
						// A tap gives a ticket at once, with no video.
						addTkt(false);
					}
					break;
				case KS_ROLL:
					// Rolls a full turn at 720 degrees/s, so the spin lasts half a second before
					// the kid flees.
					m_rot = GameUtil.MoveTowards(m_rot, -360, (Time.deltaTime * 360) * 2);
					if(m_rot == -360){
						m_rot = 0; 
						m_state = KS_DISA;
					}
					break;
				default: break;
			}
			for(int i = 0; i < m_spr.Length; ++i){
				m_spr[0].setPosXY(m_pos.x, m_pos.y);
				m_spr[0].setRotition(m_rot);
				m_spr[0].setSprite("skykid" + m_typ, "anm" + ((int)(Time.time * 10)) % 2);
			}
		}
	}
	#endregion

	/// <summary>
	/// Sprites and stage states are built once here from the stored records; progress made later
	/// only changes them when the scene reloads.
	/// </summary>
	void Awake () {
		///// 1日１回の初期化
		int today = GameUtil.today();
		// Runs when the stored day differs from today: picks the day's lucky value, clears the
		// daily-stage flag and builds a new daily map.
		if(GameUtil.getRecord(REC_TODAY) != today){
			GameUtil.setRecord(REC_TODAY, today);
			GameUtil.setRecord(REC_LUCKY, GameUtil.rnd( 32 ));
			GameUtil.setRecord(REC_1DAY_DONE, 0);
			p_edit.create1DayMap();
		}

		Debug.Log("LuckyAmy:" + GameUtil.getRecord(REC_LUCKY) + ":" + GameUtil.getTextResouce("j_name_amy", GameUtil.getRecord(REC_LUCKY)));
		img = new GameSprite[IMG_NUM];
		////////// エディットカード
		float scaleEdit = 0.75f;
		for(int i = 0; i < 2; ++i){ //上下２だけ
			string cardName = (i == 0) ? "top_edit" : "btm_edit";
			img[IMG_FILL + i] = new GameSprite(cardName, "Back", new Vector3(0, 0, 10));
			img[IMG_FILL + i].setScale(scaleEdit);

			// Places each card's inner edge 4 units inside the 480-high area, the bottom card
			// mirrored below.
			float posY = (480/2 - 4) + (img[IMG_FILL + i].getHeight() * scaleEdit) / 2;
			if(i == 1){ posY *= -1; }
			img[IMG_FILL + i].setPosXY(0, posY);
		}


		//entity graphs
		btn = new GameSprite[BTN_NUM];
		btn[BTN_EXIT] = new GameSprite("btn_exit", "UI", new Vector3( 200, -280, 0));
		btn[BTN_L]    = new GameSprite("btn_l",    "UI", new Vector3(BTN_ARROW_X, BTN_ARROW_Y, 0));
		btn[BTN_R]    = new GameSprite("btn_r",    "UI", new Vector3( 220, 0, 0));
		btn[BTN_L].setActive(false);
		btn[BTN_R].setActive(false);
		btn[BTN_TEAM] = new GameSprite("btn_team", "UI", new Vector3(-200, -280, 0));
		btn[BTN_STDY] = new GameSprite("btn_stdy", "UI", new Vector3(-120, -280, 0));


		//controlls
		pageOffX  = PAGE_W * GameUtil.getRecord(REC_PAGE);
		objScroll = new GameObject();
		objScroll.name = "objScroll";
		objScroll.transform.localPosition = new Vector3(pageOffX, 0, 0);


		//stage buttons
		stgBtn = new StgBtn[STG_NUM];
		// Stage i sits on page i / 10; for i = 10, page 1, slot TBL_BTNPOS[1,0] = 9 gives x = 305,
		// y = -150.
		for(int i = 0; i < STG_NUM; ++i){
			int page = i / 10;
			int sel = TBL_BTNPOS[page, i % 10]; //select page order

			int x = landMarkPosX(page, sel);
			int y = landMarkPosY(page, sel);

			int state = STG_LOCK;
			int stg = GameUtil.getRecord(REC_MISSION);
			// Stages below REC_MISSION are cleared, the stage equal to it is current, and all
			// later stages stay locked.
			if(i == stg){ state = STG_CRNT; } //CRNT
			if(i <  stg){ state = STG_CLER; } //CLEAR
			stgBtn[i] = new StgBtn(i, state, x, y, objScroll);
			if(i != 0){//root image
				// The path into the first stage of each page (i % 10 == 0) is drawn as a bridge
				// from the previous page.
				img[IMG_ROOT_STG + (i - 1)] = createRoot(stgBtn[i-1].pos(), stgBtn[i].pos(), objScroll, ((i % 10) == 0));
			}
		}

		//getbutton
		getBtn = new GetBtn[GET_NUM];
		for(int i = 0; i < GET_NUM; ++i){
			int typ = i;
			int sel0 = TBL_BTNPOS[typ, 10]; //btn00
			int x0 = landMarkPosX(typ, sel0);
			int y0 = landMarkPosY(typ, sel0);
			getBtn[i] = new GetBtn(i, x0, y0, objScroll);
			 
			//root image
			int sel1 = TBL_BTNPOS[typ, 4];
			int x1 = landMarkPosX(typ, sel1);
			int y1 = landMarkPosY(typ, sel1);
			img[IMG_ROOT_GET + i] = createRoot(new Vector2(x0, y0), new Vector2(x1, y1), objScroll);
		}


		for(int i = 0; i < MAP_NUM; ++i){
			int x = -PAGE_W * i;

			string imgName = "map_land0";
			img[IMG_LND + i] = new GameSprite(imgName, "Back", new Vector3(x, 0, 0), null, objScroll);
			
			int sel = TBL_BTNPOS[i, 11];
			int x2 = landMarkPosX(i, sel);
			int y2 = landMarkPosY(i, sel);
			img[IMG_OBJECT + i] = new GameSprite("obj" + i, "Back", new Vector3(x2, y2, -5), null, objScroll);
		}
		img[IMG_SEA] = new GameSprite("map_sea0", "Back", new Vector3(0, 0, 10));

		//エディットになったなどのダイアログ
		int nowStg = GameUtil.getRecord(REC_MISSION) / 10;
		int maxStg = GameUtil.getRecord(REC_MAP_INFO);
		if(nowStg > maxStg){
			p_main.initDlg(DLG_MAP_ADD, maxStg);
			GameUtil.addRecord(REC_MAP_INFO, 1);
		}else if(GameUtil.getRecord(REC_LOST_INFO) != 0){
			GameUtil.setRecord(REC_LOST_INFO, 0);
			p_main.initDlg(DLG_LOST_GET, -1);
		}else if(GameUtil.getRecord(REC_OPEN_INFO) != 0){
			GameUtil.setRecord(REC_OPEN_INFO, 0);
			p_main.initDlg(DLG_OPEN_GET, -1);
		}

		setHeadText();
		updateTkt(false);
		s_execFunction = -1;

		c_updateCnt = 0;


		//保留中の天の声ガチャ
		for(int i = 0; i < 30; ++i){
			if(GameUtil.getRecord(REC_VOICE + i) == 1){
				GameUtil.setRecord(REC_VOICE + i, 2);
				s_execFunction = FUNC_STDYGET;
				break;
			}
		}
		// The kid only appears when tickets are below 3 and rnd(10) returns 0. It starts one page
		// to the right of the current page.
		if((GameUtil.getRecord(REC_TICKET) < 3) && (GameUtil.rnd(10) == 0)){
			kid = new Kid(420 * (GameUtil.getRecord(REC_PAGE)+1), 50 + GameUtil.rnd(3) * 100, objScroll );
		}

		//動画リワードの準備
		GameObject adfurikunObj = GameObject.Find( "AdfurikunMovieRewardUtility" );
		AdfurikunMovieRewardUtility adfurikun = adfurikunObj.GetComponent< AdfurikunMovieRewardUtility >();
		adfurikun.setMovieRewardSrcObject(gameObject);
		// Prepares a rewarded video up front so addTkt(true) can play it without a wait.
		if(!adfurikun.isPreparedMovieReward()){
			adfurikun.initializeMovieReward();
		}

		//インタースティシャル広告
		if(Application.internetReachability != NetworkReachability.NotReachable && GameUtil.getRecord(REC_AD_CNT) >= 3 && GameUtil.getRecord(REC_MISSION) >= 5){
			GameUtil.setRecord(REC_AD_CNT, 0);
			Debug.Log("adfr:showIntersAd");
			GameObject intersObj = GameObject.Find( "AdfurikunUtility" );
			AdfurikunUtility inters = intersObj.GetComponent< AdfurikunUtility >();
			inters.showIntersAd(intersObj, 0);
		}
		s_reqestTkt = false;
	}

	/// <summary>
	/// The grid has three columns 115 apart, shifted 420 per page; slot 4 on page 0 gives x = 0.
	/// </summary>
	static int landMarkPosX(int page, int idx){
		return -115 + ((idx % 3) * 115) - PAGE_W * page;
	}
	
	/// <summary>
	/// Four rows 100 apart from y = 150; slots 9..11 sit on the bottom row at y = -150.
	/// </summary>
	static int landMarkPosY(int page, int idx){
		return 150 - ((idx / 3) * 100);
	}
	
	/// <summary>
	/// Draws a 12-high grey bar centred between the points, as long as their distance and rotated
	/// toward B; bridges use a fixed sprite with no rotation.
	/// </summary>
	GameSprite createRoot(Vector2 posA, Vector2 posB, GameObject parentObj, bool isBridge = false){
		float dx = (posA.x + posB.x) / 2.0f;
		float dy = (posA.y + posB.y) / 2.0f - 4;
		float w = Vector2.Distance(posA, posB);
		float h = 12;
		float rot = GameUtil.point2rot(posA, posB, 90f);
		
		GameSprite obj;
		if(isBridge){
			obj = new GameSprite("map_bridge", "Road", new Vector3(dx, dy, 10), null, parentObj);
		}else{
			obj = GameSprite.fillRect("Road", new Vector3(dx, dy, 10), w, h, 0x707070, parentObj);
			obj.setRotition(rot);
		}
		return obj;
	}
	
	/// <summary>
	/// Stage buttons are children of the scroll object and are removed with it; the reward-button
	/// labels are not children, so they are freed one by one.
	/// </summary>
	void OnDestroy () {
		//entitys
		img = GameSprite.DestroyAry(img);
		btn = GameSprite.DestroyAry(btn);
		txt = GameText.DestroyAry(txt);
		for(int i = 0; i < getBtn.Length; ++i){
		 	getBtn[i] = getBtn[i].DestroyGetBtn();
		}
		getBtn = null;
		if(kid != null){
			kid = kid.DestroyKid();
		}
		GameObject.Destroy(objScroll);
	}
	
	void updateBtn(){
		//メニュー表示中
		bool isBlinker = p_main.showDlg() || p_main.isTrl();

		//移動中
		bool isScrolling = false;
		// Moves the map toward the selected page at 1000 units/s; the arrows stay hidden until it
		// arrives.
		if(objScroll.transform.localPosition.x != pageOffX){
			objScroll.transform.localPosition = Vector3.MoveTowards(objScroll.transform.localPosition, new Vector3(pageOffX, 0, 0), SPEED_PAGE * Time.deltaTime);
			isScrolling = true;
		}

		int nowPage = GameUtil.getRecord(REC_PAGE);
		btn[BTN_L].setActive( !isScrolling && 0 < nowPage);
		// Right paging stops at the last page and at the highest map unlocked in REC_MAP_INFO.
		btn[BTN_R].setActive((!isScrolling && nowPage < 5) && (nowPage < GameUtil.getRecord(REC_MAP_INFO)));



		//ボタン
		for(int i = 0; i < btn.Length; ++i){
			if(btn[i] == null || !btn[i].getActive()) continue;
			int x = (int)btn[i].getPosX();
			int y = (int)btn[i].getPosY();
			int w = btn[i].getWidth();
			int h = btn[i].getHeight();
			// Arrow hit areas are fixed 60x480 strips at x = ±220, independent of the bobbing
			// sprite position.
			if(i == BTN_L){
				x = (int)BTN_ARROW_X;
				w = 60;
				h = 480;
			}else if(i == BTN_R){
				x = (int)-BTN_ARROW_X;
				w = 60;
				h = 480;
			}

			if(isBlinker){
				btn[i].setScaleGo2One(Time.deltaTime);
				btn[i].setColor((i == p_main.trlActiveBtn)? 0xFFFFFF : 0xAAAAAA);
			}else if(GameUtil.isTouchEventCenter(EVT_TOUCH, x, y, w, h)){
				switch(i){
					case BTN_EXIT: //title
						GameUtil.playSE("se_btn_ok");
						p_main.changeScene( SCENE_TITLE );
						break;
					case BTN_L: case BTN_R: //page
						GameUtil.playSE("se_btn_ok");
						nowPage = (i == BTN_L)? nowPage - 1 : nowPage + 1;
						GameUtil.setRecord(REC_PAGE, nowPage);
						pageOffX  = PAGE_W * GameUtil.getRecord(REC_PAGE);
						setHeadText();
						break;
					case BTN_TEAM: //team
						GameUtil.playSE("se_btn_ok");
						p_main.changeScene(SCENE_TEAM);
						break;
					case BTN_STDY: //studyvoice
						GameUtil.playSE("se_btn_ok");
						p_main.initDlg(DLG_STDY_VOICE, -1);
						break;
					default: break;
				}
				// Leaves the loop after a handled tap, so only one button acts per frame.
				break;
			}else if(GameUtil.isTouchEventCenter(EVT_HOLD, x, y, w, h)){
				btn[i].setScale(1.2f);
				btn[i].setColor(0xAAAAAA);
			}else{
				if(BTN_L <= i && i <= BTN_R){
					float dx = BTN_ARROW_X + (Mathf.Sin(Time.time * 5.0f) * 10);
					if(i == BTN_R){ dx *= -1; }
					btn[i].setPosXY(dx, BTN_ARROW_Y);
				}
				btn[i].setScaleGo2One(Time.deltaTime);
				btn[i].setColor(0xFFFFFF);
			}
		}
	}

	/// <summary>
	/// Builds the ticket icons, balloon and timer on first call, then grants one ticket per full 15
	/// minutes since the last grant, up to MAX_TKT.
	/// </summary>
	void updateTkt(bool isUpdate = false){
		int posX = -180; //45 stride
		int posY = 266;

		if(img[IMG_TKTBLN] == null){
			isUpdate = true;

			for(int i = 0; i < MAX_TKT; ++i){
	 			int px = posX + 45 * i;
				int py = posY;
	 			img[IMG_TKTICN + i] = new GameSprite("tkt_icn", "Char", new Vector3(px, py, 0));
			}
			img[IMG_TKTBLN] = new GameSprite("tkt_bln", "Char", new Vector3(0, 0, -10));
			img[IMG_TKTBLN].setActive(false);

			txt[TXT_TKT_TIME] = new GameText(string.Empty);
			txt[TXT_TKT_TIME].setFontSize(20);
			txt[TXT_TKT_TIME].setFontColor(0x000000);
			txt[TXT_TKT_TIME].setActive(false);
		}

		int tkt = GameUtil.getRecord(REC_TICKET);
		int last = GameUtil.getRecord(REC_TKT_LAST);
		int now = GameUtil.nowSec();
		int sa  = now - last;
		if(tkt >= MAX_TKT){
			// At full tickets the timer is pinned to now, so the 15-minute countdown starts fresh
			// when a ticket is spent.
			GameUtil.setRecord(REC_TKT_LAST, now);
		}else{
			if(sa >= (15*60)){
				GameUtil.addRecord(REC_TICKET, (sa / (15*60)), MAX_TKT);
				// Keeps the remainder: 2 tickets and 2000 s elapsed add 2 tickets and set the last
				// time to now - 200, so the countdown shows 700 s.
				GameUtil.setRecord(REC_TKT_LAST, now - sa % (15*60));
			}
		}


		int x = (15*60) - (sa % (15*60));
		txt[TXT_TKT_TIME].setActive(tkt < MAX_TKT);
		txt[TXT_TKT_TIME].setText("あと" + GameUtil.set2hhmmss(x));

		img[IMG_TKTBLN].setActive(tkt < MAX_TKT);


		// The balloon and countdown sit over the next empty slot, 45 units per ticket to the
		// right.
		int dx = posX + (45 * tkt);
		int dy = posY -4;
		txt[TXT_TKT_TIME].setPosXY(dx, dy + 32);
		img[IMG_TKTBLN].setPosXY(dx, dy -1);
		// Shows the held tickets bright plus one pulsing dim icon for the ticket being recovered;
		// at 5 tickets all 5 show bright.
		int nokori = 1 + tkt;

		float v = 0.75f + (0.25f * Mathf.Sin(Time.time * 5));

		for(int i = 0; i < MAX_TKT; ++i){
			if(i < tkt){
				img[IMG_TKTICN + i].setColor(0xFFFFFF);
			}else{
				img[IMG_TKTICN + i].setColor(v, v, v);
			}
			img[IMG_TKTICN + i].setActive(i < nokori);
		}
	}

	static void useTkt(){
		GameUtil.addRecord(REC_TICKET, -1);
	}

	/// <summary>
	/// With no tickets, shows the offline dialog or the out-of-tickets dialog depending on the
	/// network, and refuses the start.
	/// </summary>
	static bool chkTkt(){
		if(GameUtil.getRecord(REC_TICKET) > 0){
			return true;
		}else{
			if(Application.internetReachability == NetworkReachability.NotReachable){
				p_main.initDlg(DLG_TKT_OFFLINE, -1);
			}else{
				p_main.initDlg(DLG_TKT_NG, -1);
			}
			return false;
		}
	}

	/// <summary>
	/// With showAdd, no ticket is added here; a rewarded video is started and Update grants the
	/// ticket after it reports a start.
	/// </summary>
	static void addTkt(bool showAdd = true){
		GameUtil.playSE("se_1UP");
		if(!showAdd){
			GameUtil.addRecord(REC_TICKET, 1, MAX_TKT);
			return;
		}

		//動画リワードで回復
		GameUtil.stopBGM();
		GameObject adfurikunObj = GameObject.Find( "AdfurikunMovieRewardUtility" );
		AdfurikunMovieRewardUtility adfurikun = adfurikunObj.GetComponent< AdfurikunMovieRewardUtility >();
		if(adfurikun.isPreparedMovieReward()){
			s_reqestTkt = true;
			Debug.Log("adfr:isPreparedMovieReward");
			adfurikun.playMovieReward();
		}
	}

	/// <summary>
	/// Spends the ticket only at this point, after the start dialog set up the queued action.
	/// </summary>
	static void go2Play(){
		GameUtil.playSE("se_explosion");
		useTkt();
		p_main.changeScene(SCENE_PLAY);
	}

	float c_updateCnt; //anime cnt
	/// <summary>
	/// The bridge paths at indices 9, 19, 29, 39 and 49 appear only after that page's last stage is
	/// cleared.
	/// </summary>
	void update_sea(){
		//島で開放されてない場所を非表示
		for(int i = 0; i < 5; ++i){
			int n = 9 + 10 * i;
			img[IMG_ROOT_STG + n].setActive(GameUtil.getRecord(REC_MISSION) > n );
		}

		// The sea frame toggles about once per second, driven by c_updateCnt from Update.
		if(c_updateCnt < 1){ return; }
		c_updateCnt = 0;

		seaAnm = (seaAnm + 1) % 2;
		img[IMG_SEA].setSprite("map_sea" + seaAnm);
	}

	void setHeadText () {
		if(txt == null){
			txt = new GameText[2];

			txt[TXT_TITL] = new GameText(string.Empty, 0, 324, TXT_ANCHOR_CENTER);
			txt[TXT_TITL].setFontSize(26);
			txt[TXT_TITL].setFontColor(0xFFFFFF);
		}

		int p = GameUtil.getRecord(REC_PAGE);
		txt[TXT_TITL].setText(GameUtil.getTextResouce("j_name_ara", p));
	}

	void updateHeadText () {
		txt[TXT_TITL].setFontColor(p_main.showDlg()? 0xAAAAAA : 0xFFFFFF);
	}

// Update is called once per frame
	void Update () {
		//動画リワード視聴後の回復
		if(s_reqestTkt){
			GameObject adfurikunObj = GameObject.Find( "AdfurikunMovieRewardUtility" );
			AdfurikunMovieRewardUtility adfurikun = adfurikunObj.GetComponent< AdfurikunMovieRewardUtility >();
			if(adfurikun.startMovieCnt > 0){
				GameUtil.addRecord(REC_TICKET, 1, MAX_TKT);
				adfurikun.startMovieCnt = 0;
				s_reqestTkt = false;
			}
		}

		updateHeadText();
		updateBtn();
		
		// During tutorial step 0 only the header and buttons update; dialogs, tickets and map
		// buttons wait.
		if(p_main.chkTutorial(0)){ 
			GameUtil.playBGM("bgm_slct");
			return; 
		}

		// While a dialog runs, reward buttons only refresh their state so their labels hide behind
		// it.
		if(p_main.updateDlg()){ 
			for(int i = 0; i < getBtn.Length; ++i){
			 	getBtn[i].chkState();
			}
			return; 
		}

		switch(s_execFunction){
			case FUNC_TKT_RECOVER: 
				addTkt(true); 
				s_execFunction = -1; 
				break;
			case FUNC_GO2_PLAY: 
				go2Play(); 
				s_execFunction = -1; 
				break;
			case FUNC_STDYGET: 
				stdyGet(); 
				s_execFunction = -1; 
				break;
		}

		// Music is held back while a reward video is pending.
		if(!s_reqestTkt) GameUtil.playBGM("bgm_slct");
		updateTkt(false);
		update_sea();

		for(int i = 0; i < stgBtn.Length; ++i){
			stgBtn[i].update();
		}
		for(int i = 0; i < getBtn.Length; ++i){
			getBtn[i].update();
		}
		if(kid != null){
			kid.update();
			// Compared in scroll-local units; the kid is freed once it passes -420.
			if(kid.m_pos.x < -420){
				kid = kid.DestroyKid();
			}
		}

		c_updateCnt += Time.deltaTime;
	}

	/// <summary>
	/// Draws from the result screen's gacha; only results below 11 are added to the gain records,
	/// but the dialog shows every result.
	/// </summary>
	static void stdyGet(){
		Debug.Log("stdyGet");
		int amyNo = p_rslt.execGacha( 0 );

		if(amyNo < 11){
			GameUtil.addRecord(REC_GAIN + amyNo, 1, 99);
		}
		p_main.initDlg(DLG_STDY_AMYGET, amyNo);
	}
}
