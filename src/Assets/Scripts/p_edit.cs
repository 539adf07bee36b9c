/*
 * Runs the stage editor scene, an 11 × 11 grid of Til objects that the user fills from a tile
 * palette, drags, randomizes or clears, across pages 0–4 per mode. The GameUtil record OP_EDIT
 * chooses the mode. Value 1 gives the full editor with palette, random and QR-write buttons, any
 * other value gives the QR-read view, and value 2 also turns off grid input. The grid is mirrored
 * into numeric records 160 onward, one tile type per cell. Each page is also kept as a string
 * record "tiles|enemy order|techs|name"; saveMap and loadMap convert between these forms, and
 * stg2str, str2stg and chkQR handle that string for QR codes. Each frame Update handles, in order,
 * the buttons, the dialogs, the pending action in s_execFunction, a QR read result, tile input and
 * an autosave about once a second.
 */
using UnityEngine;

/// <summary>
/// A single MonoBehaviour owns all sprites, the grid and the QR overlays, and releases them in
/// OnDestroy after a final save.
/// </summary>
public class p_edit : MonoBehaviour
{
    /** 画面外Ｘ座標 */
    const int LIMIT_X = 240;

    /** 画面外Ｙ座標 */
    const int LIMIT_Y = LIMIT_X - 4;

    /** 画像種別（塗りつぶし） */
    const int IMG_FILL = 0;

    /** 画像種別（選択アイコン） */
    const int IMG_SLCT = IMG_FILL + 2;

    /** 画像種別（文字列） */
    const int IMG_WRIT = IMG_FILL + 3;

    /** 全画像数 */
    const int IMG_NUM = IMG_WRIT + 7;

    /** ボタン種別（戻る） */
    const int BTN_EXIT = 0;

    /** ボタン種別（削除） */
    const int BTN_DELT = 1;
    /// <summary>
    /// The delete button index doubles as the s_execFunction code that Update answers by clearing
    /// the map and restoring the default bases and gates.
    /// </summary>
    public const int FUNC_DELETEMAP = BTN_DELT;

    /** ボタン種別（ランダム） */
    const int BTN_RNDM = 2;
    /// <summary>
    /// The random button index doubles as the s_execFunction code that Update answers with
    /// createRndMap.
    /// </summary>
    public const int FUNC_RANDOMMAP = BTN_RNDM;

    /** ボタン種別（テスト） */
    const int BTN_TEST = 3;

    /** ボタン種別（ステージQR書き出し） */
    const int BTN_WRIT = 4;

    /** ボタン種別（ステージQR読み込み） */
    const int BTN_READ = 5;

    /** ボタン種別（左） */
    const int BTN_L = 6;

    /** ボタン種別（右） */
    const int BTN_R = 7;

    /** ボタン種別（エディット） */
    const int BTN_EDIT = 8;

    /** 全ボタン数 */
    const int BTN_NUM = BTN_EDIT + 15;

    /** ボタン座標ずらし（Ｘ） */
    const float BTN_ARROW_X = -200;

    /** ボタン座標ずらし（Ｙ） */
    const float BTN_ARROW_Y = -250 + 579;

    /** 移動速度 */
    const float SPEED_TIL = 400.0f;

    /// <summary>
    /// Tile type ids. Each value is also the index into TBL_NUM2A, TBL_TILNAME, TBL_BTNPIN and
    /// tilNum, so its order must match those tables.
    /// </summary>
    const int IT_NONE = 0;

    const int IT_RENGA = 1;

    const int IT_CONCRETE = 2;

    const int IT_WATER = 3;

    const int IT_FOREST = 4;

    /// <summary>
    /// Gates and bases (5–8) are the types Til.dontDel protects from painting and deletion.
    /// </summary>
    const int IT_GATE_1P = 5;

    const int IT_GATE_2P = 6;

    const int IT_BASE_1P = 7;

    const int IT_BASE_2P = 8;

    const int IT_CANON_1P = 9;

    const int IT_CANON_2P = 10;

    const int IT_SHUTTER1P = 11;

    const int IT_SHUTTER2P = 12;

    const int IT_SWAMP = 13;

    const int IT_IRON = 14;

    /// <summary>
    /// Tile pitch in scene units is 320 / 8 + 3 = 43, so cell centres run from -215 to 215 on each
    /// axis.
    /// </summary>
    const int SZ_TIL = 320 / 8 + 3;

    /// <summary>
    /// The grid is square, 11 × 11 = 121 cells, which is also the minimum tile-field length chkQR
    /// accepts.
    /// </summary>
    const int TIL_XNUM = 11;

    const int TIL_YNUM = TIL_XNUM;

    /** レコード番号（編集モード） */
    const int OP_EDIT = 10;

    /** レコード番号（デイリーステージ） */
    const int OP_DAILY = 11;

    /** 文字列レコード番号（編集マップ） */
    const int EDIT_MAP = 0;

    /** 文字列レコード番号（読み込みマップ） */
    const int READ_MAP = 5;

    /** ステージ文字列の項目（タイル） */
    const int IV_TILE = 0;

    /** ステージ文字列の項目（敵の順番） */
    const int IV_BASE = 1;

    /** ステージ文字列の項目（敵の技） */
    const int IV_TECH = 2;

    /** ステージ文字列の項目（ステージ名） */
    const int IV_NAME = 3;

    /** 表示深度（ドラッグ中タイル） */
    const float DP_STG_TIL = -10f;

    /** 表示深度（配置タイル） */
    const float DP_STG_TIL_BG = 0f;

    /// <summary>
    /// Letter for each tile type used when encoding a grid as text; a2num does the reverse, e.g.
    /// type 13 ↔ "N".
    /// </summary>
    static string[] TBL_NUM2A = {
        "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O"
    };

    /// <summary>
    /// Sprite name per tile type, used both for placed tiles and for palette buttons.
    /// </summary>
    static string[] TBL_TILNAME = new string[IT_IRON + 1] {
        "edt_none", "til_renga", "til_concrete", "til_water0", "edt_forest", "edt_gate1p",
        "edt_gate2p", "edt_base1p", "edt_base2p", "edt_canon1p", "edt_canon2p",
        "til_shutter1p", "til_shutter2p", "til_swamp", "til_iron"
    };

    /// <summary>
    /// Palette layout per tile type: column 0 is the horizontal slot and column 1 the row. Awake
    /// makes buttons only for rows with 0 in column 1, at x = -200 + 50 × slot and y = 271. Swamp
    /// (slot 5) sits at x = 50, and gate, base and cannon types get no button.
    /// </summary>
    static int[,] TBL_BTNPIN = {
        { 0, 0 }, { 1, 0 }, { 2, 0 }, { 3, 0 }, { 4, 0 },
        { 5, 1 }, { 6, 1 }, { 7, 1 }, { 8, 1 }, { 7, 1 }, { 8, 1 }, { 7, 0 }, { 8, 0 }, { 5, 0 }, { 6, 0 }
    };

    /** 画像 */
    GameSprite[] img;

    /** ボタン */
    GameSprite[] btn;

    /** テキスト */
    GameText[] txt;

    /// <summary>
    /// Stage-name input field, created by loadMap when OP_EDIT is not 2; Update copies its text
    /// into strStgLbl every frame.
    /// </summary>
    GameInput ipt;

    /// <summary>
    /// Elapsed-time counter. Update adds the frame time, and updateBtn sets it back to 0 while any
    /// button is held.
    /// </summary>
    public float c_updateCnt;

    /// <summary>
    /// Autosave countdown. Update saves once it drops below zero with no QR overlay open, then sets
    /// it to 1 second, so starting at 0 the first save can come on the second frame.
    /// </summary>
    public float saveCnt;

    /// <summary>
    /// One grid tile: its type, its display position (which differs from its cell while sliding or
    /// being dragged) and a single sprite.
    /// </summary>
    public class Til
    {
        public int   m_typ;

        public Vector2 m_pos;

        public GameSprite[] m_spr;
                
        float m_updateCnt;

        /// <summary>
        /// The sprite is scaled by 43 / 32 so a 32-unit image fills one cell pitch; update later
        /// moves it to m_pos at the depth the caller gives.
        /// </summary>
        public Til(Vector2 pos, int typ)
        {
            m_pos = pos;
            m_typ = typ;
            string name = TBL_TILNAME[m_typ];
            m_spr = new GameSprite[1];
            m_spr[0] = new GameSprite(name, GameSprite.Prefabs.Front, new Vector3(m_pos.x, m_pos.y, -10f), null, null);
            m_spr[0].setScale(SZ_TIL / 32.0f);
        }

        /// <summary>
        /// Returns null so callers can write tile = tile.Destroy() and drop the reference in one
        /// step.
        /// </summary>
        public Til Destroy()
        {
            m_spr = GameSprite.DestroyAry(m_spr);
            return null;
        }

        public void setPos(Vector2 pos)
        {
            m_pos = pos;
        }

        /// <summary>
        /// Must run every frame for the sprite to follow m_pos; updateAllTil passes -10 for the
        /// dragged tile and 0 for placed tiles.
        /// </summary>
        public void update(float z)
        {
            for (int i = 0; i < m_spr.Length; i++) {
                m_spr[i].setPosXYZ(m_pos.x, m_pos.y, z);
            }
            m_updateCnt += Time.deltaTime;
        }

        /// <summary>
        /// Protected tiles are never painted over. Touching one starts a drag, and setMap sends it
        /// back to its origin instead of deleting it.
        /// </summary>
        public bool dontDel()
        {
            if (m_typ == IT_BASE_1P || m_typ == IT_BASE_2P || m_typ == IT_GATE_1P || m_typ == IT_GATE_2P)
            {
                return true;
            }
            return false;
        }

    }

    /// <summary>
    /// Tile being dragged. It is taken out of map while dragged and handed to setMap when the touch
    /// ends.
    /// </summary>
    public Til mvt;

    /// <summary>
    /// Cell the dragged tile came from, (-1, -1) when none. setMap returns protected tiles here or
    /// moves a swapped tile here.
    /// </summary>
    public Point mvp;

    /// <summary>
    /// Indexed [x, y] with y = 0 drawn at the highest y coordinate; null marks an empty cell.
    /// </summary>
    Til[,] map;

    /** ステージ名 */
    public static string strStgLbl;

    /// <summary>
    /// QR reader overlay. While it is non-null, every button except exit is greyed out and Update
    /// polls QRR.strQR for a result.
    /// </summary>
    GameObject objQRR;

    /// <summary>
    /// QR code overlay opened by the write button. It also greys out other buttons and holds off
    /// the autosave.
    /// </summary>
    GameObject objQRW;

    /// <summary>
    /// Pending action code, -1 when none. Update runs FUNC_DELETEMAP or FUNC_RANDOMMAP once, after
    /// the dialog update, and then resets it.
    /// </summary>
    public static int s_execFunction;

    /// <summary>
    /// Selected palette tile type, or -1 for none; changed only through slctEdit and by drag
    /// pickups.
    /// </summary>
    int slctTil;

    /** 種別ごとのタイル数 */
    int[] tilNum = new int[15];

    /* ***************************************************************************
     * 初期化処理
     * ***************************************************************************
     * @return none
    */
    void Awake()
    {
		/* ***********************************************************
		 * 画像関連
		 * ******************************************************* */
        // 画像の初期化
        img = new GameSprite[IMG_NUM];

        // 背景の配置
        float scl = 0.75f;
        // The top panel is centred at y = 236 + scaled height / 2, so its lower edge meets
        // LIMIT_Y. The bottom panel is mirrored below -236, leaving the grid band between them.
        for (int i = 0; i < 2; i++) {
            string prefab = i == 0 ? "top_edit" : "btm_edit";
            img[IMG_FILL + i] = new GameSprite(prefab, GameSprite.Prefabs.Back, new Vector3(0, 0, -10), null, null);
            img[IMG_FILL + i].setScale(scl);
            float y = LIMIT_Y + (img[IMG_FILL + i].getHeight()*scl) / 2;
            if (i == 1) {
                y *= -1;
            }
            img[IMG_FILL + i].setPosXY(0, y);
        }

        // 選択カーソルの配置
        img[IMG_SLCT] = new GameSprite("edt_slct", GameSprite.Prefabs.UI, new Vector3(0, 0), null, null);
        // The cursor stays hidden until slctEdit selects a palette tile.
        img[IMG_SLCT].setActive(false);

        // ボタンの初期化
        btn = new GameSprite[BTN_NUM];

        // 戻るボタンの配置
        btn[BTN_EXIT] = new GameSprite("btn_exit", GameSprite.Prefabs.Front, new Vector3(200, -280, 0), null, null);

        // 削除
        btn[BTN_DELT] = new GameSprite("btn_del", GameSprite.Prefabs.Front, new Vector3(BTN_ARROW_X, -280, 0), null, null);

        // テスト
        btn[BTN_TEST] = new GameSprite("btn_test", GameSprite.Prefabs.Front, new Vector3(0, -280, 0), null, null);

        // 矢印
        btn[BTN_L] = new GameSprite("btn_l", GameSprite.Prefabs.Front, new Vector3(BTN_ARROW_X, BTN_ARROW_Y, 0), null, null);
        // The right arrow mirrors the left across x = 0; updateBtn keeps resetting both positions
        // to make them bob.
        btn[BTN_R] = new GameSprite(
            "btn_r",
            GameSprite.Prefabs.Front,
            new Vector3(-BTN_ARROW_X, BTN_ARROW_Y, 0),
            null,
            null
        );

        // Only edit mode (value 1) gets random, QR-write and palette buttons, and other modes only
        // the QR-read button. Entries never created stay null and updateBtn skips them.
        if (GameUtil.getRecord(OP_EDIT) == 1)
        {
            // ランダム配置
            btn[BTN_RNDM] = new GameSprite("btn_rnd", GameSprite.Prefabs.Front, new Vector3(-100, -280, 0), null, null);

            // QR書き
            btn[BTN_WRIT] = new GameSprite(
                "btn_qrwrite",
                GameSprite.Prefabs.Front,
                new Vector3(100, -280, 0),
                null,
                null
            );

		    // タイル置きパレット
            for (int j = 0; j < (IT_IRON + 1); j++) {
                // Second-row palette entries are skipped, so base, gate and cannon tiles can't be
                // painted from here.
                if (TBL_BTNPIN[j, 1] != 0) {
                    continue;
                }
                int x = -200 + 50 * TBL_BTNPIN[j, 0];
                int y =  271 + 50 * TBL_BTNPIN[j, 1];
                btn[BTN_EDIT + j] = new GameSprite(TBL_TILNAME[j], GameSprite.Prefabs.Front, new Vector3(x, y, 0), null, null);
			}

            // 敵の順番（編集からコピー）
            for (int ii = 0; ii < 10; ii++) {
                // Copies records 30–39 and 40–49 into 110–119 and 120–129. These enemy-order and
                // tech slots are read by stg2str and chkEnemyOder.
                int val1 = GameUtil.getRecord(30 + ii);
                int val2 = GameUtil.getRecord(40 + ii);
                GameUtil.setRecord(110 + ii, val1);
                GameUtil.setRecord(120 + ii, val2);
            }
        }
        else
        {
            // QR読み
            btn[BTN_READ] = new GameSprite(
                "btn_qrread",
                GameSprite.Prefabs.Front,
                new Vector3(100, -280, 0),
                null,
                null
            );
        }

        // 経過時間
        c_updateCnt = 0.0f;

        // -1 means no pending action.
        s_execFunction = -1;

        // (-1, -1) means there is no drag origin.
        mvp = new Point(-1, -1);

        // 配置マップの作成
        map = new Til[TIL_XNUM, TIL_YNUM];

        // 編集中のマップを読み込む
        loadMap(true);

        // Nothing is selected on the palette at start.
        slctTil = -1;
    }

    /* ***************************************************************************
     * 終了処理
     * ***************************************************************************
     * @return none
    */
    void OnDestroy()
    {
        // Saving must come first because saveMap reads the map grid, which is torn down below.
        saveMap();

        // 画像の破棄
        img = GameSprite.DestroyAry(img);

        // ボタンの破棄
        btn = GameSprite.DestroyAry(btn);

        // テキストの破棄
        txt = GameText.DestroyAry(txt);

        // 入力欄の破棄
        ipt = GameInput.DestroyIpt(ipt);

        if (mvt != null) {
            mvt = mvt.Destroy();
        }

        for (int i = 0; i < TIL_XNUM; i++) {
			for (int j = 0; j < TIL_YNUM; j++) {
				if (map[i,j] == null) {
					continue;
				}
                map[i, j] = map[i, j].Destroy();
            }
        }
        map = null;

        // The overlays are plain GameObjects, so they need Unity's Destroy rather than the
        // GameSprite helpers.
        if (objQRR != null) {
            Destroy(objQRR);
        }
        if (objQRW != null) {
            Destroy(objQRW);
        }
        objQRR = objQRW = null;
    }

    /* ***************************************************************************
     * ボタン更新
     * ***************************************************************************
     * @return none
    */
    void updateBtn()
    {
        // The page record is 14 in edit mode and 15 otherwise. The left arrow shows above page 0
        // and the right below page 4, keeping pages within 0–4.
        int recPage = 15;
        // While a dialog or p_main.isTrl() is active, no button takes input; only the button
        // matching p_main.trlActiveBtn stays at full brightness.
        bool isLock = p_main.showDlg() || p_main.isTrl();
        if (GameUtil.getRecord(OP_EDIT) == 1) {
            recPage = 14;
        }
        int page = GameUtil.getRecord(recPage);
        btn[BTN_L].setActive(page > 0);
        btn[BTN_R].setActive(page < 4);

        for (int i = 0; i < btn.Length; i++) {
            if (btn[i] == null || !btn[i].getActive()) {
                continue;
            }
            // Positions are truncated to int for the centre-based hit tests below.
            int x = (int)btn[i].getPosX(), y = (int)btn[i].getPosY(), w = btn[i].getWidth(), h = btn[i].getHeight();
            if (isLock) {
                btn[i].setScaleGo2One(Time.deltaTime);
                if (i == p_main.trlActiveBtn) {
                    btn[i].setColor(0xFFFFFF);
                }
                else {
                    btn[i].setColor(0xAAAAAA);
                }
                continue;
            }

            // A button is greyed out and its input skipped while an overlay is open (except exit)
            // or when tilNum reaches the listed per-type counts. Update calls this method before
            // updateAllTil rebuilds tilNum, so the counts come from the previous frame.
            if (((i == IT_SWAMP || i == IT_IRON) && tilNum[i - BTN_EDIT] >= 4) ||
                ((i == BTN_EDIT + IT_BASE_1P || i == BTN_EDIT + IT_BASE_2P) && tilNum[i - BTN_EDIT] >= 1) ||
                (i != BTN_EXIT && objQRR != null) ||
                (i != BTN_EXIT && objQRW != null)) {
                // 配置完了タイル
                btn[i].setColor(0x404040);
                btn[i].setScaleGo2One(Time.deltaTime);
                continue;
            }

            // Palette buttons react on touch begin, not release. The tile type is the button index
            // minus BTN_EDIT, e.g. button 21 selects type 13.
            if (BTN_EDIT <= i && i <= BTN_NUM && GameUtil.isTouchEventCenter(GameUtil.TOUCH_BEGAN, x, y, w, h)) {
                GameUtil.playSE("se_btn_ok");
                int typ = i - BTN_EDIT;
                slctEdit(typ);
                continue;
            }

            // Other buttons fire on release. The break after the switch ends the loop, so the
            // remaining buttons are not updated this frame.
            if (GameUtil.isTouchEventCenter(GameUtil.TOUCH_END, x, y, w, h)) {
                switch (i) {
                case BTN_EXIT:  // 戻る
                    GameUtil.playSE("se_btn_ok");
                    // Exit closes an open QR-write overlay first, then a read overlay, and only
                    // leaves the scene when neither is open.
                    if (objQRW != null) {
                        Destroy(objQRW);
                        objQRW = null;
                    }
                    else
                    if (objQRR != null) {
                        Destroy(objQRR);
                        objQRR = null;
                    }
                    else {
                        p_main.changeScene(0);
                    }
                    break;
                case BTN_DELT:  // 削除
                    GameUtil.playSE("se_btn_ok");
                    // Only a confirmation dialog opens here, with a different one per mode; the
                    // map is not changed in this method.
                    if (GameUtil.getRecord(OP_EDIT) == 1)
                    {
                        p_main.initDlg(p_main.DLG_DELETEMAP, -1);
                    }
                    else
                    {
                        p_main.initDlg(p_main.DLG_DELREADMAP, -1);
                    }
                    break;
                case BTN_RNDM:  // ランダム配置
                    GameUtil.playSE("se_btn_ok");
                    p_main.initDlg(p_main.DLG_RANDOMMAP, -1);
                    break;
                case BTN_TEST:  // テスト
                    GameUtil.playSE("se_btn_ok");
                    // Testing needs a stage name and, through chkEnemyOder, at least one enemy
                    // slot of 100 or more before it switches to scene 2.
                    if (strStgLbl == null || strStgLbl == string.Empty) {
                        p_main.initDlg(p_main.DLG_STGNAME_NONE, -1);
                    }
                    else
                    if (chkEnemyOder()) {
                        p_main.changeScene(2);
                    }
                    break;
                case BTN_WRIT:  // QR書き出し
                    GameUtil.playSE("se_btn_ok");
                    if (strStgLbl == null || strStgLbl == string.Empty) {
                        p_main.initDlg(p_main.DLG_STGNAME_NONE, -1);
                    }
                    else {
                        // Encodes the stage as a 256 × 256 QR image. stg2str reads the records as
                        // saveMap last wrote them, not the live grid, and debug builds log only
                        // the tile field.
                        objQRW = GameUtil.getPrefab("prefQRW");
                        objQRW.SetActive(true);
                        int size = 256;
                        string strQR_text = stg2str();
                        if (Debug.isDebugBuild) {
                            string[] vals = strQR_text.Split('|');
                            Debug.Log(vals[0]);
                        }
                        QRW.set(strQR_text, size, size);
                    }
                    break;
                case BTN_READ:  // QR読み込み
                    GameUtil.playSE("se_btn_ok");
                    objQRR = GameUtil.getPrefab("prefQRR");
                    objQRR.SetActive(true);
                    break;
                case BTN_L:     // アイテム切り替え
                case BTN_R:     // アイテム切り替え
                    GameUtil.playSE("se_btn_ok");
                    // The current page is saved before the page record changes, and the new page
                    // is then loaded from its own string record.
                    saveMap();
                    page = (i == BTN_L) ? page - 1 : page + 1;
                    GameUtil.setRecord(recPage, page);
                    loadMap(true);
                    break;
                }
                break;
            }
            // A held button is drawn at scale 1.2 and darkened.
            if (GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS, x, y, w, h)) {
                btn[i].setScale(1.2f);
                btn[i].setColor(0xAAAAAA);
                c_updateCnt = 0.0f;
                continue;
            }
            if (BTN_L <= i && i <= BTN_R) {
                // The arrows swing ±10 around x = -200 and 200. When sin is 0.5 the left arrow is
                // at -195 and the right at 195.
                float px = BTN_ARROW_X + Mathf.Sin(Time.time * 5) * 10;
                if (i == BTN_R) {
                    px *= -1;
                }
                btn[i].setPosXY(px, BTN_ARROW_Y);
            }
            btn[i].setScaleGo2One(Time.deltaTime);
            btn[i].setColor(0xFFFFFF);
        }
    }

    /* ***************************************************************************
     * 敵順チェック
     * ***************************************************************************
     * @return 
    */
    public static bool chkEnemyOder()
    {
        // A slot value of 100 or more counts as an enemy being set. If none of records 110–119
        // qualifies, a dialog is shown and false is returned.
        for (int ii = 0; ii < 10; ii++) {
            int val = GameUtil.getRecord(110 + ii);
            if (val >= 100) {
                return true;
            }
        }
        p_main.initDlg(p_main.DLG_NOTHING_TEAM, -1);
        return false;
    }

    /* ***************************************************************************
    * タイル選択
    * ***************************************************************************
    * @return none
    */
    void slctEdit(int typ)
    {
        // Choosing the current type again deselects it. Otherwise the cursor moves onto that
        // palette button, and typ -1 hides it.
        if (slctTil == typ) {
            typ = -1;
        }

        slctTil = typ;
        if (slctTil != -1) {
            float xxx = btn[BTN_EDIT + typ].getPosX();
            float yyy = btn[BTN_EDIT + typ].getPosY();
            img[IMG_SLCT].setPosXY(xxx, yyy);
        }
        img[IMG_SLCT].setActive(slctTil != -1);
    }

    /* ***************************************************************************
     * 更新処理
     * ***************************************************************************
     * @return none
     */
    void Update()
    {
        GameUtil.playBGM("bgm_edit");

        if (ipt != null) {
            // The name field is editable only while no QR code is shown and no dialog is open.
            bool isNmDt = objQRW == null && !p_main.showDlg();
            ipt.setColor(isNmDt ? 0xFFFFFF : 0xAAAAAA);
            ipt.setInteractable(isNmDt);
            if (strStgLbl != ipt.getInputText()) {
                strStgLbl = ipt.getInputText();
            }
        }

        // ボタンの更新
        updateBtn();

        // ダイアログ更新
        if (p_main.updateDlg()) {
            // While a dialog is being handled, pending actions, QR results, tile input and
            // autosave wait for a later frame.
            return;
        }

        switch (s_execFunction) {
        case FUNC_DELETEMAP:
            // 削除処理
            deleteMap(true);
            s_execFunction = -1;
            break;
        case FUNC_RANDOMMAP:
            // ランダム配置
            createRndMap();
            s_execFunction = -1;
            break;
        }

        // chkQR returns true for bad input, so only a valid string reaches the records.
        // loadMap(false) then rebuilds the grid from those records without reading the page's
        // string record. The overlay closes in either case.
        if (objQRR != null && QRR.strQR != null) {
            GameUtil.playSE("se_btn_ok");
            if (chkQR(QRR.strQR)) {
                Debug.Log("QR:Read Error");
                p_main.initDlg(p_main.DLG_QR_ERROR, -1);
            }
            else if (str2stg(QRR.strQR, true)) {
                loadMap(false);
            }
            Destroy(objQRR);
            objQRR = null;
        }

        // 全タイル更新
        updateAllTil();

        // While an overlay is open saveCnt keeps falling, so a save runs on the first frame after
        // it closes.
        if (saveCnt < 0 && objQRR == null && objQRW == null) {
            saveMap();
            saveCnt = 1.0f;
        }
        saveCnt -= Time.deltaTime;

        // 経過時間
        c_updateCnt += Time.deltaTime;
    }

    /// <summary>
    /// Empties the grid and the drag tile and zeroes tilNum. With addBase set it puts the 1P base
    /// at (5, 10) and the 2P base at (5, 0), each with a brick ring and gates at x 0, 2, 8 and 10
    /// on the same row. It then resets the stage name from the page's entry in the j_stg_edit or
    /// j_stg_read text resource.
    /// </summary>
    void deleteMap(bool addBase)
    {
        for (int j = 0; j < tilNum.Length; j++) {
            tilNum[j] = 0;
        }

        if (mvt != null) {
            mvt.Destroy();
            mvt = null;
        }
        for (int i = 0; i < TIL_XNUM; i++) {
            for (int j = 0; j < TIL_YNUM; j++) {
                if (map[i, j] == null) {
                    continue;
                }
                map[i, j].Destroy();
                map[i, j] = null;
            }
        }

        if (addBase) {
            // near and far are offsets from centre column cx, giving x = 5, 0, 2, 8, 10. Index 0
            // is the base, so its ring is built before the gates, which lie outside it.
            int y1 = 10, y2 = 0, cx = 5, near = 3, far = 5;
            int[] posx = { cx, cx - far, cx - near, cx + near, cx + far };
            for (int j = 0; j < 2; j++) {
                for (int i =0; i < 5; i++) {
                    int typ = (i == 0) ? IT_BASE_1P + j : IT_GATE_1P + j;
                    int y = (j == 0) ? y1 : y2;
                    Vector2 pos = p_play.point2vecpos(new Point(posx[i], y));
                    map[posx[i], y] = new Til(pos, typ);
                    if (i == 0) {
                        setWall(posx[i], y);
                    }
                }
            }

            int opid = GameUtil.getRecord(OP_EDIT);
            int recPage = (opid == 1) ? 14 : 15;
            int page = GameUtil.getRecord(recPage);
            string str_tag = (opid == 1) ? "j_stg_edit" : "j_stg_read";
            string str = GameUtil.getTextResouce(str_tag, page);
            string[] vals = str.Split('|');
            strStgLbl = vals[IV_NAME];
            // Edit mode writes the name into the input field and other modes into txt[0]; both
            // objects are created by loadMap.
            if (opid == 1) {
                ipt.setInputText(strStgLbl);
            }
            else {
                txt[0].setText(strStgLbl);
            }
        }
    }

    /// <summary>
    /// Builds a random layout as live tiles, following the same plan as create1DayMap. Bases come
    /// first (addTil also rings them with bricks), then gates, then random terrain on free cells.
    /// </summary>
    void createRndMap()
    {
        deleteMap(false);

        int minY1 = 6, maxY1 = 10, minY2 = 0, maxY2 = 4;
        int x = GameUtil.rnd(TIL_XNUM);
        // The 1P base row is drawn from the bottom band starting at minY1 + 3, and the 2P row from
        // the top band ending at maxY2 - 3, keeping the bases near opposite edges.
        int y = GameUtil.rnd(minY1 + 3, maxY1);
        addTil(x, y, IT_BASE_1P);
        x = GameUtil.rnd(TIL_XNUM);
        y = GameUtil.rnd(minY2, maxY2 - 3);
        addTil(x, y, IT_BASE_2P);

        // One time in four the 2P base's brick ring is replaced by shutters on its four sides and
        // iron on its corners.
        if (GameUtil.rnd(4) == 0) {
            setShutter(x, y, 1);
        }

        int cnt1 = 0, cnt2 = 0;
        // addTil returns 0 for taken cells, so the loop keeps drawing until four 1P gates sit in
        // the bottom band and four 2P gates in the top band.
        while (cnt1 < 4 || cnt2 < 4) {
            x = GameUtil.rnd(TIL_XNUM);
            y = GameUtil.rnd(minY1, maxY1);
            if (cnt1 < 4) {
                cnt1 += addTil(x, y, IT_GATE_1P);
            }
            x = GameUtil.rnd(TIL_XNUM);
            y = GameUtil.rnd(minY2, maxY2);
            if (cnt2 < 4) {
                cnt2 += addTil(x, y, IT_GATE_2P);
            }
        }

        // Seven of the twelve entries are -1, which addTil ignores, so a free cell stays empty
        // with chance 7/12. Otherwise it gets brick, concrete, forest, water or swamp, and
        // concrete becomes iron one time in 20.
        int[] numary = { -1, -1, -1, -1, -1, -1, -1, 1, 2, 4, 3, IT_SWAMP };
        for (int i = 0; i < 11; i++) {
            for (int j = 0; j < 11; j++) {
                int rnd = GameUtil.rnd(numary.Length);
                int typ = numary[rnd];
                if (typ == IT_CONCRETE && GameUtil.rnd(20) == 0) {
                    typ = IT_IRON;
                }
                addTil(i, j, typ);
            }
        }
    }

    /* ***************************************************************************
     * 基地周りの壁の作成
     * ***************************************************************************
     * @return none
     */
    static void set1DayWall(int baseX, int baseY, bool isShutter, int[,] tap)
    {
        // Same ring as setWall but on a type array: j offsets x, i offsets y, and cells outside
        // 0–10 are skipped, so a base at (0, 3) gets 5 cells. Shutter mode puts IT_SHUTTER2P on
        // the four sides and iron on the corners.
        for (int j = -1; j <= 1; j++) {
            for (int i = -1; i <= 1; i++) {
                if (j == 0 && i == 0) {
                    continue;
                }
                int xxx = baseX + j;
                int yyy = baseY + i;
                if (xxx < 0 || 11 <= xxx || yyy < 0 || 11 <= yyy) {
                    continue;
                }
                int typ = IT_RENGA;
                if (isShutter) {
                    typ = (xxx == baseX || yyy == baseY) ? IT_SHUTTER2P : IT_IRON;
                }
                tap[xxx, yyy] = typ;
            }
        }
    }

    /// <summary>
    /// Generates the daily stage straight into string record OP_DAILY without touching the grid. It
    /// places a 1P base with a brick ring, a 2P base with a shutter and iron ring, four gates per
    /// side on empty cells, then random terrain on cells still empty. The result is 121 letters
    /// followed by "|0|0|" and a fixed name.
    /// </summary>
    public static void create1DayMap()
    {
        int[,] tmpmap = new int[TIL_XNUM, TIL_YNUM];
        for (int j = 0; j < 11; j++) {
            for (int i = 0; i < 11; i++) {
                tmpmap[i, j] = 0;
            }
        }

        int minY1 = 6, maxY1 = 10, minY2 = 0, maxY2 = 4;

        // 拠点A
        int x = GameUtil.rnd(TIL_XNUM);
        int y = GameUtil.rnd(minY1 + 3, maxY1);
        tmpmap[x, y] = IT_BASE_1P;
        set1DayWall(x, y, false, tmpmap);

        // 拠点B
        x = GameUtil.rnd(TIL_XNUM);
        y = GameUtil.rnd(minY2, maxY2 - 3);
        tmpmap[x, y] = IT_BASE_2P;
        set1DayWall(x, y, true, tmpmap);

        // Gate
        {
            int cnt1 = 0, cnt2 = 0;
            while (cnt1 < 4 || cnt2 < 4) {
                x = GameUtil.rnd(TIL_XNUM);
                y = GameUtil.rnd(minY1, maxY1);
                if (cnt1 < 4 && tmpmap[x, y] == IT_NONE) {
                    tmpmap[x, y] = IT_GATE_1P;
                    cnt1++;
                }
                x = GameUtil.rnd(TIL_XNUM);
                y = GameUtil.rnd(minY2, maxY2);
                if (cnt2 < 4 && tmpmap[x, y] == IT_NONE) {
                    tmpmap[x, y] = IT_GATE_2P;
                    cnt2++;
                }
            }
        }

        // タイル
        int[] numary = { -1, -1, -1, -1, -1, -1, -1, 1, 2, 4, 3, IT_SWAMP };
        for (int i = 0; i < 11; i++) {
            for (int j = 0; j < 11; j++) {
                int rnd = GameUtil.rnd(numary.Length);
                int typ = numary[rnd];
                // Only empty cells take terrain, so rings and gates are never overwritten; unlike
                // createRndMap there is no iron upgrade here.
                if (tmpmap[i, j] == IT_NONE && typ > IT_NONE) {
                    tmpmap[i, j] = typ;
                }
            }
        }

        string stg = string.Empty;
        // Letters are written with x as the outer loop, the same x-major order saveMap and loadMap
        // use: letter k is cell x = k / 11, y = k % 11.
        for (int i = 0; i < 11; i++) {
            for (int j = 0; j < 11; j++) {
                int num = tmpmap[i, j];
                stg += TBL_NUM2A[num];
            }
        }
        stg += "|0|0|デイリーステージ";
        GameUtil.setSRecord(OP_DAILY, stg);
    }

    /// <summary>
    /// Inverse of TBL_NUM2A. Any other string, lowercase included, gives -1, which chkQR rejects.
    /// </summary>
    public static int a2num(string s)
    {
        switch (s) {
        case "A": return IT_NONE;
        case "B": return IT_RENGA;
        case "C": return IT_CONCRETE;
        case "D": return IT_WATER;
        case "E": return IT_FOREST;
        case "F": return IT_GATE_1P;
        case "G": return IT_GATE_2P;
        case "H": return IT_BASE_1P;
        case "I": return IT_BASE_2P;
        case "J": return IT_CANON_1P;
        case "K": return IT_CANON_2P;
        case "L": return IT_SHUTTER1P;
        case "M": return IT_SHUTTER2P;
        case "N": return IT_SWAMP;
        case "O": return IT_IRON;
        }
        return -1;
    }

    /// <summary>
    /// Builds the string from records, not from the grid: 121 letters from records 160 onward, then
    /// records 110–119 and 120–129 as comma lists each ending in a comma, then strStgLbl, all
    /// joined by '|', e.g. "AB…|100,0,…,|3,0,…,|name".
    /// </summary>
    string stg2str()
    {
        string str1 = string.Empty;
        string str2 = string.Empty;
        string str3 = string.Empty;
        string str4 = strStgLbl;
        int offs = 0;
        for (int j = 0; j < TIL_YNUM; j++) {
            for (var i = 0; i < TIL_XNUM; i++) {
                int typ = GameUtil.getRecord(160 + offs);
                str1 += TBL_NUM2A[typ];
                offs++;
            }
        }
        for (var i = 0; i < 10; i++) {
            int num1 = GameUtil.getRecord(110 + i);
            int num2 = GameUtil.getRecord(120 + i);
            str2 += num1 + ",";
            str3 += num2 + ",";
        }
        string str = str1 + "|" +  str2 + "|" +  str3 + "|" + str4;
        return str;
    }

    /// <summary>
    /// Returns true when the string is invalid. It needs four '|' fields, at least 121 tile letters
    /// all within A–O, and ten integers in each list. After 100 is taken off values of 100 or more,
    /// enemy entries must be 0–7 and tech entries 0–31, so 103 passes and 108 fails. Any parse
    /// failure counts as invalid.
    /// </summary>
    bool chkQR(string str)
    {
        string[] vals = str.Split('|');
        if (vals.Length < 4) {
            return true;
        }
        string s1 = vals[IV_TILE];
        string s2 = vals[IV_BASE];
        string s3 = vals[IV_TECH];
        if (s1.Length < TIL_XNUM * TIL_YNUM) {
            return true;
        }
        int offs = 0;
        for (int j = 0; j < TIL_YNUM; j++) {
            for (int i = 0; i < TIL_XNUM; i++) {
                string s = s1.Substring(offs, 1);
                int typ = a2num(s);
                if (typ == -1) {
                    return true;
                }
                offs++;
            }
        }

        // The trailing comma from stg2str yields eleven parts; only the first ten are checked.
        string[] ees = s2.Split(',');
        string[] tch = s3.Split(',');
        if (ees.Length < 10) {
            return true;
        }
        if (tch.Length < 10) {
            return true;
        }
        for (int i = 0; i < 10; i++) {
            try {
                int num1 = int.Parse(ees[i]);
                int num2 = int.Parse(tch[i]);
                if (num1 >= 100) {
                    num1 -= 100;
                }
                if (num2 >= 100) {
                    num2 -= 100;
                }
                if (num1 < 0 || 8 <= num1) {
                    return true;
                }
                if (num2 < 0 || 32 <= num2) {
                    return true;
                }
            }
            catch {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes a stage string into records without checking it. Tile letter k goes to record 160 +
    /// k, the ten enemy and tech values go to records 110–129 only when isRead is true, and the
    /// name always goes to strStgLbl. Returns false, writing nothing, when there are fewer than
    /// four fields.
    /// </summary>
    bool str2stg(string str, bool isRead = true)
    {
        string[] vals = str.Split('|');
        if (vals.Length < 4) {
            return false;
        }
        string s1 = vals[IV_TILE];
        string s2 = vals[IV_BASE];
        string s3 = vals[IV_TECH];
        string s4 = vals[IV_NAME];
        int offs = 0;
        for (int j = 0; j < TIL_YNUM; j++) {
            for (int i = 0; i < TIL_XNUM; i++) {
                string s = s1.Substring(offs, 1);
                int typ = a2num(s);
                GameUtil.setRecord(160 + offs, typ);
                offs++;
            }
        }
        if (isRead) {
            string[] ees = s2.Split(',');
            string[] tch = s3.Split(',');
            for (int i = 0; i < 10; i++) {
                int num1 = int.Parse(ees[i]);
                int num2 = int.Parse(tch[i]);
                GameUtil.setRecord(110 + i, num1);
                GameUtil.setRecord(120 + i, num2);
            }
        }
        strStgLbl = s4;

        return true;
    }

    /// <summary>
    /// Writes the grid x-major to records 160 onward, with empty cells as 0, then stores stg2str's
    /// result in the page's string record. That is EDIT_MAP + page in edit mode and READ_MAP + page
    /// otherwise, e.g. page 2 in read mode goes to record 7.
    /// </summary>
    void saveMap()
    {
        int offs = 0;
        for (int i = 0; i < TIL_XNUM; i++) {
            for (int j = 0; j < TIL_YNUM; j++) {
                int id = 0;
                if (map[i, j] != null) {
                    id = map[i, j].m_typ;
                }
                GameUtil.setRecord(160 + offs, id);
                offs++;
            }
        }
        int opid = GameUtil.getRecord(OP_EDIT);
        int recPage = (opid == 1) ? 14 : 15;
        int page = GameUtil.getRecord(recPage);
        int strid = (opid == 1) ? EDIT_MAP + page : READ_MAP + page;
        string str = stg2str();
        GameUtil.setSRecord(strid, str);
    }

    /// <summary>
    /// Clears the grid. When isLoadStr is set it first copies the page's string record into the
    /// numeric records, with the enemy lists only when OP_EDIT is 2. It then rebuilds tiles and
    /// tilNum from records 160 onward and shows the name.
    /// </summary>
    void loadMap(bool isLoadStr)
    {
        deleteMap(false);

        int opid = GameUtil.getRecord(OP_EDIT);
        if (isLoadStr) {
            int recPage = (opid == 1) ? 14 : 15;
            int page = GameUtil.getRecord(recPage);
            int strid = (opid == 1) ? EDIT_MAP + page : READ_MAP + page;
            string str = GameUtil.getSRecord(strid);
            str2stg(str, opid == 2);
        }

        int offs = 0;
        for (int i = 0; i < TIL_XNUM; i++) {
            for (int j = 0; j < TIL_YNUM; j++) {
                int typ = GameUtil.getRecord(160 + offs);
                // addBaseWall is false because the stored layout already holds whatever ring each
                // base had. Type 0 places no tile, but tilNum[0] still counts it.
                addTil(i, j, typ, false);
                tilNum[typ]++;
                offs++;
            }
        }
        // Mode 2 shows the name as fixed text; other modes use an editable field with a prompt as
        // its placeholder.
        if (opid == 2) {
            if (txt == null) {
                txt = new GameText[1];
                txt[0] = new GameText(strStgLbl, 0, 324, 4);
                txt[0].setFontSize(26);
                txt[0].setFontColor(0xFFFFFF);
            }
            else {
                txt[0].setText(strStgLbl);
            }
        }
        else
        if (ipt == null) {
            string txt1 = "ステージ名を入力してください";
            ipt = new GameInput(strStgLbl, txt1, 0, 324);
        }
        else {
            ipt.setInputText(strStgLbl);
        }
    }

    /// <summary>
    /// Handles grid input and animation each frame, and returns at once in mode 2, leaving tilNum
    /// unrefreshed. It rebuilds tilNum from scratch, moves or drops the dragged tile, then slides,
    /// paints or picks up each cell's tile and counts it.
    /// </summary>
    void updateAllTil()
    {
        if (GameUtil.getRecord(OP_EDIT) == 2) {
            return;
        }
        for (int j = 0; j < tilNum.Length; j++) {
            tilNum[j] = 0;
        }

        // ドラッグ処理
        if (mvt != null) {
            // The dragged tile follows the touch, and on release setMap places, swaps, returns or
            // deletes it.
            if (GameUtil.isTouchEvent(GameUtil.TOUCH_PRESS)) {
                mvt.setPos(GameUtil.touchPos);
            }
            else
            if (GameUtil.isTouchEvent(GameUtil.TOUCH_END)) {
                setMap(mvt);
                mvt = null;
            }
        }

        // ドラッグ更新
        if (mvt != null) {
            tilNum[mvt.m_typ]++;
            mvt.update(DP_STG_TIL);
        }

        // マップ更新
        for (int i = 0; i < TIL_XNUM; i++) {
            for (int j = 0; j < TIL_YNUM; j++) {
                // Cell centre from indices: with pitch 43, x = -215 + 43 × i and y = 215 - 43 × j,
                // e.g. cell (5, 5) is at (0, 0).
                int px = -(10 * SZ_TIL / 2) + i * SZ_TIL;
                int py =  (10 * SZ_TIL / 2) - j * SZ_TIL;
                Vector2 pos;
                pos.x = px;
                pos.y = py;
                // A tile away from its cell, such as one just dropped at the touch point, slides
                // there at 400 units per second and ignores touches until it arrives.
                if (map[i, j] != null && map[i, j].m_pos != pos) {
                    // アニメーション中（位置）
                    map[i, j].m_pos = Vector2.MoveTowards(map[i, j].m_pos, pos, SPEED_TIL * Time.deltaTime);
                }
                else
                if (slctTil != -1 && GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS, px, py, SZ_TIL, SZ_TIL)) {
                    // タイル追加
                    if (map[i, j] == null) {
                        // TOUCH_PRESS is checked rather than touch begin, so holding and moving
                        // the touch paints every cell passed over.
                        addTil(i, j, slctTil);
                    }
                    else
                    if (!map[i, j].dontDel()) {
                        // An unprotected tile is replaced. With the none type selected, addTil
                        // refuses type 0, so this only erases.
                        map[i, j].Destroy();
                        map[i, j] = null;
                        addTil(i, j, slctTil);
                    }
                    else
                    if (map[i, j].dontDel() && GameUtil.isTouchEvent(GameUtil.TOUCH_BEGAN)) {
                        // A protected tile can't be painted over; touching it starts a drag
                        // instead and clears the palette selection.
                        mvt = map[i, j];
                        mvp.set(i, j);
                        map[i, j] = null;
                        slctEdit(-1);
                    }
                }
                else
                if (slctTil == -1 && mvt == null && GameUtil.isTouchEventCenter(GameUtil.TOUCH_BEGAN, px, py, SZ_TIL, SZ_TIL)) {
                    // With nothing selected, touching a cell starts a drag of its tile. On an
                    // empty cell mvt stays null and nothing moves.
                    mvt = map[i, j];
                    mvp.set(i, j);
                    map[i, j] = null;
                }
                if (map[i, j] == null) {
                    continue;
                }
                tilNum[map[i, j].m_typ]++;
                map[i, j].update(DP_STG_TIL_BG);
            }
        }
    }

    void setMap(Til til)
    {
		// A tile dropped above or below the board band (|y| > 236) goes back to its origin if
		// protected and is deleted otherwise.
		if (til.m_pos.y > LIMIT_Y || til.m_pos.y < -LIMIT_Y) {
            if (til.dontDel()) {
                map[mvp.x, mvp.y] = til;
                mvp.x = mvp.y = -1;
            }
            else {
                til.Destroy();
            }
			return;
		}
        // Dropping on a protected tile swaps the two: that tile moves to the dragged tile's
        // origin. Any other occupant is destroyed and replaced, and a dragged none-type tile is
        // discarded.
        Point pnt = p_play.vecpos2point(til.m_pos);
        if (map[pnt.x, pnt.y] != null) {
            if (map[pnt.x, pnt.y].dontDel()) {
                map[mvp.x, mvp.y] = map[pnt.x, pnt.y];
                map[pnt.x, pnt.y] = til;
                mvp.x = mvp.y = -1;
                return;
            }
            map[pnt.x, pnt.y].Destroy();
        }
        map[pnt.x, pnt.y] = null;
        if (til.m_typ == IT_NONE) {
            til.Destroy();
        }
        else {
            map[pnt.x, pnt.y] = til;
        }
    }

    /* ***************************************************************************
     * 基地周りの壁の作成
     * ***************************************************************************
     * @return none
     */
    void setWall(int baseX, int baseY)
    {
        // Rebuilds the up to eight in-grid neighbours of a base as brick, destroying what was
        // there; j offsets x and i offsets y. A base at (5, 10) gets five bricks in x 4–6, y 9–10.
        for (int j = -1; j <= 1; j++) {
            for (int i = -1; i <= 1; i++) {
                if (j == 0 && i == 0) {
                    continue;
                }
                int xxx = baseX + j;
                int yyy = baseY + i;
                if (xxx < 0 || 11 <= xxx || yyy < 0 || 11 <= yyy) {
                    continue;
                }
                if (map[xxx, yyy] != null) {
                    map[xxx, yyy].Destroy();
                }
                Vector2 posv = Vector2.zero;
                posv.x = -(10 * SZ_TIL / 2) + xxx * SZ_TIL;
                posv.y =  (10 * SZ_TIL / 2) - yyy * SZ_TIL;
                map[xxx, yyy] = new Til(posv, IT_RENGA);
            }
        }
    }

    /* ***************************************************************************
     * 基地周りのシャッターの作成
     * ***************************************************************************
     * @return none
     */
    void setShutter(int baseX, int baseY, int sid)
    {
        // Same ring as setWall, but the sides get IT_SHUTTER1P + sid and the corners iron; sid 1
        // gives IT_SHUTTER2P.
        for (int j = -1; j <= 1; j++) {
            for (int i = -1; i <= 1; i++) {
                if (j == 0 && i == 0) {
                    continue;
                }
                int xxx = baseX + j;
                int yyy = baseY + i;
                if (xxx < 0 || 11 <= xxx || yyy < 0 || 11 <= yyy) {
                    continue;
                }
                if (map[xxx, yyy] != null) {
                    map[xxx, yyy].Destroy();
                }
                int typ = (j == 0 || i == 0) ? IT_SHUTTER1P + sid : IT_IRON;
                Vector2 posv = Vector2.zero;
                posv.x = -(10 * SZ_TIL / 2) + xxx * SZ_TIL;
                posv.y = (10 * SZ_TIL / 2) - yyy * SZ_TIL;
                map[xxx, yyy] = new Til(posv, typ);
            }
        }
    }

    /* ***************************************************************************
     * 
     * ***************************************************************************
     * @return 1:成功 / 0:失敗
     */
    int addTil(int x, int y, int typ, bool addBaseWall = true)
    {
        // Returns 0 with no change if the cell is taken or typ is 0 or below. Otherwise it creates
        // the tile at its cell centre, rings a base with bricks when addBaseWall is set, and
        // returns 1.
        if (map[x, y] != null || typ <= IT_NONE) {
            return 0;
        }
        Vector2 posv;
        posv.x = -(10 * SZ_TIL / 2) + x * SZ_TIL;
        posv.y =  (10 * SZ_TIL / 2) - y * SZ_TIL;
        map[x, y] = new Til(posv, typ);
        if (addBaseWall) {
            if (typ == IT_BASE_1P || typ == IT_BASE_2P) {
                setWall(x, y);
            }
        }
        return 1;
    }

}
