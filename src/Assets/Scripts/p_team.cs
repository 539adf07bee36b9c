/*
 * Runs a team-editing screen with ten slots, each pairing a tank type (0–7) with an Amy taken from
 * a paged stock list, both placed by drag and drop and saved through GameUtil records. Awake
 * rebuilds the slots from records 30–39 (tank) and 40–49 (Amy), which hold ASSIGN plus the type,
 * or 0 when empty. It fills the stock list with every Amy whose record 60+type equals OFFDAY. Each
 * frame, Update handles button input and any pending delete or random request, then updateAllTnk
 * and updateAllAmy slide pieces toward their places, start drags on touch and hand drops to
 * setTnkSlot and setAmySlot. initSlot and updateSlot draw the same slot view inside a dialog
 * object, with no drag input.
 */
using UnityEngine;
using System.Collections.Generic;

public class p_team : MonoBehaviour {
    /// <summary>
    /// Indices into img, partly in blocks: stock digits use two entries per tank button from 5
    /// through 20, and slot frames, match icons, Amy frames and messages use ten entries each from
    /// 25, 45, 55 and 65. The slot-number digits use two per slot from 75 through 94, so IMG_NUM 95
    /// sizes the array.
    /// </summary>
    private const int IMG_BG = 0;
    private const int IMG_TITL = 1;
    private const int IMG_SPEC = 2;
    private const int IMG_BLOON = 3;
    private const int IMG_STK_BG = 4;
    private const int IMG_STK = 5;
    private const int IMG_SLOT_T = 25;
    private const int IMG_SLOT_S = 45;
    private const int IMG_SLOT_A = 55;
    private const int IMG_SLOT_M = 65;
    private const int IMG_SLOT_NO = 75;
    public const int IMG_NUM = 95;

    /// <summary>
    /// Indices into btn: the eight tank buttons run from BTN_TNK (5) through 12, so BTN_NUM 13
    /// sizes the array and i - BTN_TNK gives the tank type.
    /// </summary>
    private const int BTN_EXIT = 0;
    private const int BTN_DELT = 1;
    private const int BTN_RNDM = 2;
    private const int BTN_L = 3;
    private const int BTN_R = 4;
    private const int BTN_TNK = 5;
    private const int BTN_NUM = 13;

    /// <summary>
    /// Slot grid: slot i sits in column i/5 and row i%5 at x = TNKSLT_X + TNKSLT_W*(i/5), y =
    /// TNKSLT_Y + TNKSLT_H*(i%5), so slot 7 lands at (30, 154). The Amy part of a slot is drawn 110
    /// to the right.
    /// </summary>
    private const int TNKSLT_X = -200;
    private const int TNKSLT_Y = 250;
    private const int TNKSLT_W = 230;
    private const int TNKSLT_H = -48;
    private const int BTN_TNK_Y = -15;
    private const int BTN_L_X = -220;
    private const int BTN_R_X = 220;
    private const int BTN_LR_Y = -150;
    /// <summary>
    /// Stock-list grid: four Amies per column, columns AMYSTK_W apart and rows AMYSTK_H apart.
    /// AMY_W by AMY_H is the touch box for picking up an Amy.
    /// </summary>
    private const int AMYSTK_X = -120;
    private const int AMYSTK_Y = -70;
    private const int AMYSTK_W = 230;
    private const int AMYSTK_H = -42;
    private const int AMY_W = 160;
    private const int AMY_H = 40;
    /// <summary>
    /// Slide speed in units per second, used for both tanks and Amies moving to their places.
    /// </summary>
    private const float SPEED_AMY = 800f;

    /// <summary>
    /// In records 60+type, ASSIGN marks an Amy seated in a slot and OFFDAY one in the stock list.
    /// In slot records, ASSIGN plus a type marks a filled slot.
    /// </summary>
    public const int OFFDAY = 200;
    public const int ASSIGN = 100;

    static GameSprite[] img;
    GameSprite[] btn;
    GameText[] txt;
    /// <summary>
    /// Tank being dragged and the slot it was lifted from, or -1 when it came from a tank button.
    /// On drop, setTnkSlot uses mvtSlot to swap with the occupant of the target slot.
    /// </summary>
    Tnk mvt;
    int mvtSlot;
    Tnk[] tnkslot;
    /// <summary>
    /// Amy being dragged and the slot it was lifted from, or -1 when it came from the stock list.
    /// setAmySlot uses mvaSlot the same way setTnkSlot uses mvtSlot.
    /// </summary>
    Amy mva;
    int mvaSlot;
    Amy[] amyslot;
    /// <summary>
    /// Stock list of unseated Amies; list order is display order, four per column.
    /// </summary>
    List<Amy> lstAmy;
    /// <summary>
    /// Page offset of the stock list, counted in columns.
    /// </summary>
    static int amyOffX;
    public float c_updateCnt;
    /// <summary>
    /// One-shot request code. Update runs delTeam or rndTeam for it once and then resets it to -1.
    /// </summary>
    public static int s_execFunction;
    /// <summary>
    /// Gates the response balloon, so restoring saved slots in Awake and filling slots in rndTeam
    /// show none.
    /// </summary>
    bool isViewResponse;
    /// <summary>
    /// Seconds the response balloon stays up; it is shown only while this is positive.
    /// </summary>
    float c_responseCnt;

    public const int FUNC_DEL_TEAM = 1;
    public const int FUNC_RND_TEAM = 2;

    /// <summary>
    /// Unassigned count per tank type. It is loaded from the owned totals in records 50–57,
    /// decremented when a tank is taken and incremented when one is returned.
    /// </summary>
    public static int[] tnkVNUM = new int[8];

    /// <summary>
    /// Sprite name per tank type.
    /// </summary>
    private static string[] TBL_UNITNAME = new string[] {
        "btn_tnk0", "btn_tnk1", "btn_tnk2", "btn_tnk3", "btn_tnk4", "btn_tnk5", "btn_tnk6", "btn_tnk7"
    };

    /// <summary>
    /// One tank piece: a single sprite named by its type, drawn on layer UI, or on Dlg and attached
    /// to obj when obj is given.
    /// </summary>
    public class Tnk {
        public int m_typ;
        public Vector2 m_pos;
        public GameSprite[] m_spr;

        float m_updateCnt;

        public Tnk(Vector2 pos, int typ, GameObject obj = null) {
            this.m_pos = pos;
            this.m_typ = typ;
            string name = TBL_UNITNAME[m_typ];
            m_spr = new GameSprite[1];
            m_spr[0] = new GameSprite(name, obj == null ? "UI" : "Dlg", new Vector3(m_pos.x, m_pos.y, -10f), null, obj);
        }

        /// <summary>
        /// Returns null so callers can write x = x.Destroy().
        /// </summary>
        public Tnk Destroy() {
            m_spr = GameSprite.DestroyAry(m_spr);
            return null;
        }

        public void setPos(Vector2 pos) {
            this.m_pos = pos;
        }

        /// <summary>
        /// setPos only stores the position; the sprite moves to m_pos at depth z when this runs.
        /// </summary>
        public void update(float z) {
            for(int i = 0; i < m_spr.Length; i++) {
                m_spr[i].setPosXYZ(m_pos.x, m_pos.y, z);
            }
            m_updateCnt += Time.deltaTime;
        }
    }

    /// <summary>
    /// One Amy piece: body, name and medal sprites plus one colored bar per level. def.TBL_AMYPRM
    /// column 0 holds its level, and columns 2 onward hold the tank types it fits.
    /// </summary>
    public class Amy {
        public int m_typ;
        public int m_lv;
        public Vector2 m_pos;
        public GameSprite[] m_spr;

        bool m_isActive;
        string sprName;
        float m_updateCnt;
        public bool m_isPowDown;

        public Amy(Vector2 pos, int typ, GameObject obj = null) {
            this.m_pos = pos;
            this.m_typ = typ;
            // The level sets the sprite count: three fixed sprites, then one bar per level.
            this.m_lv = getPrm(0);
            int lv = m_lv - 1;
            m_isPowDown = false;
            m_spr = new GameSprite[3 + m_lv];
            string name = "amy_team";
            m_spr[0] = new GameSprite(name, obj == null ? "UI" : "Dlg", new Vector3(m_pos.x - 65, m_pos.y, -10f), "anm0", obj);
            // Name frame is "anm" plus the tens and ones digits of m_typ: type 7 gives "anm07",
            // type 23 gives "anm23".
            m_spr[1] = new GameSprite("amy_name", obj == null ? "UI" : "Dlg", new Vector3(m_pos.x + 15, m_pos.y + 4, -10f), "anm" + (m_typ / 10) + (m_typ % 10), obj);
            // Medal frame index is the level minus one.
            m_spr[2] = new GameSprite("amy_medal", obj == null ? "UI" : "Dlg", new Vector3(m_pos.x - 5, m_pos.y - 12, -10f), "anm" + lv, obj);
            for(int i = 0; i < m_lv; i++) {
                // Bars share 80 units of width, centred on x - 5. At level 2, w is 40 and the
                // offsets are -20 and +20; at level 3, w is about 26.7 and the offsets are -26.7,
                // 0 and +26.7.
                float w = 80f / m_lv;
                float h = 12;
                float x = (-(m_lv - 1) / 2f + i) * w;
                // Each bar takes the color of the tank type listed for it, so it matches that
                // tank's slot color.
                int color = TBL_TNKCOLOR[getPrm(2 + i)];
                m_spr[3 + i] = GameSprite.fillRect(obj == null ? "UI" : "Dlg", new Vector3(m_pos.x - 5 + x, m_pos.y -13, -5f), w, h, color, obj);
            }
            m_isActive = true;
        }

        public Amy Destroy() {
            m_spr = GameSprite.DestroyAry(m_spr);
            return null;
        }
        
        /// <summary>
        /// update reapplies m_isActive to every sprite each frame, so this setting persists.
        /// </summary>
        public void setActive(bool tf) {
            m_isActive = tf;
            for (int i = 0; i < m_spr.Length; i++) {
                m_spr[i].setActive(m_isActive);
            }
        }

        public bool getActive() {
            return m_isActive;
        }

        public int getPrm(int pid) {
            return def.TBL_AMYPRM[m_typ, pid];
        }

        public void setPos(Vector2 pos) {
            this.m_pos = pos;
        }

        /// <summary>
        /// Sets and returns whether this Amy is mismatched with tank type tnkId. Any negative id
        /// means no tank and gives false; otherwise it is true unless tnkId is among its listed
        /// types. Example: level 2 listing types 3 and 5 gives false for 5 and true for 0.
        /// </summary>
        public bool chkPowDown(int tnkId) {
            if (tnkId <= -1) {
                m_isPowDown = false;
                return m_isPowDown;
            }
            m_isPowDown = true;
            for (int i = 0; i < m_lv; i++) {
                if (getPrm(2 + i) == tnkId) {
                    m_isPowDown = false;
                }
            }
            return m_isPowDown;
        }

        /// <summary>
        /// step picks the body frame anm0 to anm4: 3 and 4 while dragged, 1 for the Amy whose type
        /// equals record 21, 2 when mismatched, 0 otherwise.
        /// </summary>
        public void update(float z, bool isPress = false) {
            float hop = 0;
            int step = 0;
            if(isPress) {
                // Frames 3 and 4 alternate every 0.1 s of this piece's own timer: m_updateCnt 0.15
                // gives (int)(1.5 % 2) + 3 = 4.
                step = (int)(m_updateCnt * 10 % 2) + 3;
            } else if(GameUtil.getRecord(21) == m_typ) {
                step = 1;
                // Only the positive half of the sine is kept, so the piece hops up to 8 units and
                // rests between hops.
                hop = 8 * Mathf.Sin(Time.time * 10);
                if (hop < 0) {
                    hop = 0;
                }
                // All bars take one tank color that changes each whole second, cycling through the
                // eight.
                int trans = (int)((Time.time) % 8);
                for (int i = 0; i < m_lv; i++) {
                    m_spr[3 + i].setColor(TBL_TNKCOLOR[trans]);
                }
            } else if(m_isPowDown) {
                step = 2;
            }
            m_spr[0].setSprite("amy_team", "anm" + step);
            m_spr[0].setPosXYZ(m_pos.x-65, m_pos.y + hop, z);
            m_spr[1].setPosXYZ(m_pos.x + 15, m_pos.y + 4, z);
            m_spr[2].setPosXYZ(m_pos.x - 5, m_pos.y - 12, z);
            for (int i = 0; i < m_lv; i++) {
                float w = 80f / m_lv;
                float x = (-(m_lv - 1) / 2f + i) * w;
                // Bars sit 5 in front of the other sprites' depth.
                m_spr[3 + i].setPosXYZ(m_pos.x - 5 + x, m_pos.y - 13, z + 5);
            }
            for (int i = 0; i < m_spr.Length; i++) {
                m_spr[i].setActive(m_isActive);
            }
            m_updateCnt += Time.deltaTime;
        }
    }

    
    //====================================================================================================
    //ゲーム初期化-team設定-game初期化
    //====================================================================================================
    void Awake() {
        // Entries not created here stay null and are built lazily: IMG_STK in drawTnkStok,
        // IMG_SPEC in showSpec and IMG_BLOON in updateAllAmy.
        img = new GameSprite[IMG_NUM];
        img[IMG_BG] = new GameSprite("bg_team", "Back", new Vector3(0, 0, 0));
        // Scales the background so its width fits 480 units.
        img[IMG_BG].setScale(480f / img[IMG_BG].getWidth());

        img[IMG_TITL] = new GameSprite("btn_menu3", "Back", new Vector3(-100, 320, -10));

        img[IMG_STK_BG] = GameSprite.fillRect("Back", new Vector3(0, -105f, -10), 440, 240, 0x222222);
        

        btn = new GameSprite[BTN_NUM];
        btn[BTN_EXIT] = new GameSprite("btn_exit", "UI", new Vector3(200f, -280f, 0f));
        btn[BTN_DELT] = new GameSprite("btn_del", "UI", new Vector3(-200f, -280f, 0f));
        btn[BTN_RNDM] = new GameSprite("btn_rnd", "UI", new Vector3(-100f, -280f, 0f));
        btn[BTN_L] = new GameSprite("btn_l", "UI", new Vector3(-220f, -150f, 0f));
        btn[BTN_R] = new GameSprite("btn_r", "UI", new Vector3(220f, -150f, 0f));

        // Tank buttons sit 52 apart from x = -185. tnkVNUM first takes the owned totals; the
        // setTnkSlot calls below subtract the tanks already seated.
        for (int i = 0; i < 8; i++) {
            int x = -185 + 52 * i;
            int y = BTN_TNK_Y;
            btn[BTN_TNK + i] = new GameSprite("btn_tnk" + i, "Front", new Vector3(x, y, 0));
            tnkVNUM[i] = GameUtil.getRecord(50 + i);
        }

        amyOffX = 0;


        c_updateCnt = 0;

        mvt = null;
        mva = null;
        tnkslot = new Tnk[10];
        amyslot = new Amy[10];
        for (int i = 0; i < 10; i++) {
            tnkslot[i] = null;
            amyslot[i] = null;
        }
        lstAmy = new List<Amy>();
        isViewResponse = false;

        for(int i = 0; i < 10; i++) {
            int x = TNKSLT_X + TNKSLT_W * (i / 5);
            int y = TNKSLT_Y + TNKSLT_H * (i % 5);
            img[IMG_SLOT_T + i] = new GameSprite("slot_tnk", "UI", new Vector3(x, y, -3f));
            img[IMG_SLOT_S + i] = new GameSprite("icn_up", "UI", new Vector3(x, y, -5f));
            img[IMG_SLOT_A + i] = new GameSprite("slot_amy", "Char", new Vector3(x + 110, y, 0f));
            img[IMG_SLOT_M + i] = new GameSprite("slot_msg", "Char", new Vector3(x + 110, y, 0f));

            // Two digits of slot number i+1, ones digit first at x - 1 and tens digit at x - 12,
            // scaled from 24 to 11 units. The tens digit always shows, so slot 3 reads 03 and slot
            // 10 reads 10.
            int W = 11;
            int n = i + 1;
            for (int j = 0; j < 2; j++) {
                int X = x + W / 2 - W * j - 6;
                int Y = y - 12;
                img[IMG_SLOT_NO + i * 2 + j] = new GameSprite("i_num_ns", "UI", new Vector3(X, Y, -6), "anm" + (n % 10));
                img[IMG_SLOT_NO + i * 2 + j].setScale((float)W / 24);
                img[IMG_SLOT_NO + i * 2 + j].setColor(0);
                n /= 10;
            }
            // A record of 0 gives a negative ent and leaves the slot empty. Passing a slot id
            // makes setTnkSlot seat the tank directly and decrement tnkVNUM.
            int ent = GameUtil.getRecord(i + 30) - ASSIGN;
            if (ent >= 0) {
                setTnkSlot(new Tnk(new Vector2(x, y), ent), i, false);
            }
            ent = GameUtil.getRecord(i + 40) - ASSIGN;
            if (ent >= 0) {
                setAmySlot(new Amy(new Vector2(x + 110, y), ent), i, false);
            }
        }

        // Only Amies whose record 60+type is OFFDAY join the stock list. They are laid out by the
        // running idx, so skipped types leave no gaps.
        int num = 32;
        int idx = 0;
        for (int i = 0; i < num; i++) {
            if (GameUtil.getRecord(i + 60) != OFFDAY) {
                continue;
            }
            int x = AMYSTK_X + AMYSTK_W * (idx / 4);
            int y = AMYSTK_Y + AMYSTK_H * (idx % 4);
            lstAmy.Add(new Amy(new Vector2(x, y), i));
            idx++;
        }
        // Runs both updates once so sprites are placed before the first frame; updateAllAmy also
        // creates the balloon sprite here.
        updateAllTnk();
        updateAllAmy();

        // When no tanks are owned at all, opens the stock dialog and grants 10 of type 0 in both
        // the record and tnkVNUM.
        int sum = 0;
        for (int i = 0; i < 8; i++) {
            sum += GameUtil.getRecord(50 + i);
        }
        if (sum == 0) {
            p_main.initDlg(p_main.DLG_TNK_STOCK0, -1);
            GameUtil.addRecord(50, 10);
            tnkVNUM[0] += 10;
        }
        isViewResponse = true;
    }

    /// <summary>
    /// Color per tank type, shared by slot frames, Amy bars and the spec panel.
    /// </summary>
    private static int[] TBL_TNKCOLOR = new int[] {
        0x60C000, 0x0060BB, 0x880088, 0x8080C0, 0x008800, 0xEE00AA, 0x0080C0, 0xDD0000
    };

    /// <summary>
    /// Builds the same ten slots into caller-owned arrays under _obj on layer Dlg, 30 units lower,
    /// reading records 30–49 directly without touching tnkVNUM or the stock list. _img must hold at
    /// least IMG_NUM entries and both slot arrays ten; existing entries are overwritten, not
    /// destroyed.
    /// </summary>
    public static void initSlot(GameSprite[] _img, Tnk[] _tnkslot, Amy[] _amyslot, GameObject _obj) {
        int dy = -30;
        for (int i = 0; i < 10; i++) {
            int x = TNKSLT_X + TNKSLT_W * (i / 5);
            int y = TNKSLT_Y + TNKSLT_H * (i % 5) + dy;
            _img[IMG_SLOT_T + i] = new GameSprite("slot_tnk", "Dlg", new Vector3(x, y, -23f), null, _obj);
            _img[IMG_SLOT_S + i] = new GameSprite("icn_up", "Dlg", new Vector3(x, y, -25f), null, _obj);
            _img[IMG_SLOT_A + i] = new GameSprite("slot_amy", "Dlg", new Vector3(x + 110, y, 10f), null, _obj);
            _img[IMG_SLOT_M + i] = new GameSprite("slot_msg", "Dlg", new Vector3(x + 110, y, 0f), null, _obj);

            int W = 11;
            int n = i + 1;
            for (int j = 0; j < 2; j++) {
                int X = x + W / 2 - W * j - 6;
                int Y = y - 12;
                _img[IMG_SLOT_NO + i * 2 + j] = new GameSprite("i_num_ns", "Dlg", new Vector3(X, Y, -26), "anm" + (n % 10), _obj);
                _img[IMG_SLOT_NO + i * 2 + j].setScale((float)W / 24);
                _img[IMG_SLOT_NO + i * 2 + j].setColor(0);
                n /= 10;
            }
            
            int ent = GameUtil.getRecord(i + 30) - ASSIGN;
            if (ent >= 0) {
                _tnkslot[i] = new Tnk(new Vector2(x, y), ent, _obj);
            }
            ent = GameUtil.getRecord(i + 40) - ASSIGN;
            if (ent >= 0) {
                _amyslot[i] = new Amy(new Vector2(x + 110, y), ent, _obj);
            }
        }
        updateSlot(_img, _tnkslot, _amyslot);
    }

    /// <summary>
    /// Per-frame refresh for the dialog copy. It uses the same color and match-icon logic as
    /// updateAllTnk and the same mismatch frames as updateAllAmy, but draws pieces at their stored
    /// positions and reads no touch input.
    /// </summary>
    public static void updateSlot(GameSprite[] _img, Tnk[] _tnkslot, Amy[] _amyslot) {
        for (int i = 0; i < 10; i++) {
            // Slot frames show the seated tank's color, or grey when empty.
            int color = _tnkslot[i] == null ? 0x888888 : TBL_TNKCOLOR[_tnkslot[i].m_typ];
            _img[IMG_SLOT_A + i].setColor(color);
            _img[IMG_SLOT_M + i].setColor(color);
            _img[IMG_SLOT_M + i].setActive(_amyslot[i] == null);
            int spec = chkTnkSpec(_tnkslot[i], _amyslot[i]);
            string spr = spec == 1 ? "icn_up" : "icn_down";
            float x = _img[IMG_SLOT_T + i].getPosX();
            // Icons bob by spec*3*sin, so up and down icons move in opposite phase; with spec 0
            // the icon is hidden.
            float y = _img[IMG_SLOT_T + i].getPosY() + spec * 3 * Mathf.Sin(Time.time * 10);
            _img[IMG_SLOT_S + i].setActive(spec != 0);
            _img[IMG_SLOT_S + i].setSprite(spr);
            _img[IMG_SLOT_S + i].setPosXY(x, y);
        }
        for (int i = 0; i < _amyslot.Length; i++) {
            if (_amyslot[i] == null) {
                continue;
            }
            int slt = -1;
            if (_tnkslot[i] != null) {
                slt = _tnkslot[i].m_typ;
            }
            _amyslot[i].chkPowDown(slt);
            _amyslot[i].update(0);
        }
    }

    /// <summary>
    /// Draws each tank button's unassigned count, capped at 99, using two lazily created digit
    /// sprites: ones at IMG_STK + 2i and tens at the next entry. Below 10 only the ones digit
    /// shows, centred; otherwise ones sit at x+8 and tens at x-8, so 23 reads 2 then 3.
    /// </summary>
    private void drawTnkStok() {
        for (int i = 0; i < 8; i++) {
            int x = (int)btn[BTN_TNK + i].getPosX() + 12;
            int y = (int)btn[BTN_TNK + i].getPosY() - 8;
            if (img[IMG_STK + i * 2] == null) {
                img[IMG_STK + i * 2] = new GameSprite("i_num", "Front", new Vector3(x + 8, y ,- 10), "anm0");
                img[IMG_STK + i * 2 + 1] = new GameSprite("i_num", "Front", new Vector3(x - 8, y, - 10), "anm0");
                img[IMG_STK + i * 2].setScale(2f / 3);
                img[IMG_STK + i * 2 + 1].setScale(2f / 3);
            }
            int numV = tnkVNUM[i];
            if (numV > 99) {
                numV = 99;
            }
            if (numV < 10) {
                img[IMG_STK + i * 2].setSprite("i_num", "anm" + numV);
                img[IMG_STK + i * 2].setPosXY(x, y);
                img[IMG_STK + i * 2 + 1].setActive(false);
            } else {
                img[IMG_STK + i * 2].setSprite("i_num", "anm" + (numV % 10));
                img[IMG_STK + i * 2 + 1].setSprite("i_num", "anm" + (numV / 10));
                img[IMG_STK + i * 2].setPosXY(x + 8, y);
                img[IMG_STK + i * 2 + 1].setPosXY(x - 8, y);
                img[IMG_STK + i * 2 + 1].setActive(true);
            }
        }
    }

    
    //====================================================================================================
    //ゲーム終了-team終了-game終了
    //====================================================================================================
    void OnDestroy() {
        img = GameSprite.DestroyAry(img);
        btn = GameSprite.DestroyAry(btn);
        txt = GameText.DestroyAry(txt);

        // The dragged pieces belong to no slot or list, so they are released here separately.
        if (mvt != null) {
            mvt = mvt.Destroy();
        }
        if (mva != null) {
            mva = mva.Destroy();
        }
        for (int i = 0; i < 10; i++) {
            if (tnkslot[i] != null) {
                tnkslot[i] = tnkslot[i].Destroy();
            }
            if (amyslot[i] != null) {
                amyslot[i] = amyslot[i].Destroy();
            }
        }
        tnkslot = null;
        amyslot = null;
        while(lstAmy.Count > 0) {
            Amy amy = lstAmy[0];
            amy.Destroy();
            lstAmy.RemoveAt(0);
        }
        lstAmy = null;
    }

    /// <summary>
    /// Handles the button row each frame; with isLock it only animates and colors the buttons,
    /// without reading touches.
    /// </summary>
    void updateBtn(bool isLock) {
        for (int i = 0; i < btn.Length; i++) {
            if (btn[i] == null) {
                continue;
            }
            // L shows only when paged right. R shows while Amies remain past the view: with 13
            // Amies, R shows at offsets 0 and 1 (5 > 0, 5 > 4) and hides at 2 (5 > 8 fails), where
            // the last column is already in view.
            if (i == BTN_L) {
                btn[i].setActive((0 < amyOffX));
            }
            if (i == BTN_R) {
                btn[i].setActive((lstAmy.Count > 8 && lstAmy.Count - 8 > amyOffX * 4));
            }
            if (!btn[i].getActive()) {
                continue;
            }
            int x = (int)btn[i].getPosX();
            int y = (int)btn[i].getPosY();
            int w = btn[i].getWidth();
            int h = btn[i].getHeight();

            // Locked buttons, and tank buttons with no stock left, are greyed and skip input. The
            // button matching p_main.trlActiveBtn stays white.
            if (isLock || (BTN_TNK <= i && i < BTN_NUM && tnkVNUM[i - BTN_TNK] <= 0)) {
                btn[i].setColor(i == p_main.trlActiveBtn ? 0xFFFFFF : 0x404040);
                btn[i].setScaleGo2One(Time.deltaTime);
                continue;
            }
            // After a release is handled, the loop breaks, so the remaining buttons skip their
            // update for this frame.
            if (GameUtil.isTouchEventCenter(GameUtil.TOUCH_END, x, y, w, h)) {
                switch (i) {
                case BTN_EXIT:
                    GameUtil.playSE("se_btn_ok");
                    p_main.changeScene(1);
                    break;
                case BTN_DELT:
                    GameUtil.playSE("se_btn_ok");
                    // These only open dialogs. The team changes themselves run in Update when
                    // s_execFunction holds FUNC_DEL_TEAM or FUNC_RND_TEAM.
                    p_main.initDlg(p_main.DLG_DEL_TEAM, -1);
                    break;
                case BTN_RNDM:
                    GameUtil.playSE("se_btn_ok");
                    p_main.initDlg(p_main.DLG_RND_TEAM, -1);
                    break;
                case BTN_L:
                    GameUtil.playSE("se_btn_ok");
                    amyOffX--;
                    break;
                case BTN_R:
                    GameUtil.playSE("se_btn_ok");
                    amyOffX++;
                    break;
                }
                break;

            } else if (GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS, x, y, w, h)) {
                // Pressing a tank button while nothing is dragged spawns a tank at the touch and
                // takes one from stock at once. A drop that hits no slot refunds it in setTnkSlot.
                if (mvt == null && mva == null && BTN_TNK <= i && i < BTN_NUM) {
                    int ii = i - BTN_TNK;
                    mvt = new Tnk(GameUtil.touchPos, ii);
                    mvtSlot = -1;
                    tnkVNUM[ii]--;
                    GameUtil.playSE("se_btn_ok");
                }
                btn[i].setScale(1.2f);
                btn[i].setColor(0xAAAAAA);
                c_updateCnt = 0;

            } else {
                // Idle L and R wobble by X = -220 + 10 sin(5t), negated for R, so the two mirror
                // each other around 0.
                if (BTN_L <= i && i <= BTN_R) {
                    float X = BTN_L_X + Mathf.Sin(Time.time * 5) * 10f;
                    if (i == BTN_R) {
                        X *= -1;
                    }
                    btn[i].setPosXY(X, BTN_LR_Y);
                }
                btn[i].setScaleGo2One(Time.deltaTime);
                btn[i].setColor(0xFFFFFF);
            }
        }
    }

    /// <summary>
    /// Returns every seated tank to stock and destroys it, and moves every seated Amy back to the
    /// stock list, with its record 60+type set to OFFDAY.
    /// </summary>
    void delTeam() {
        amyOffX = 0;
        for(int i = 0; i < 10; i++) {
            setTnkSlot(null, i, true);
            setAmySlot(null, i, true);
        }
    }

    /// <summary>
    /// Fills up to ten slots automatically. For each slot it seats the highest-level stock Amy that
    /// has a free fitting tank, and otherwise the highest-numbered free tank type.
    /// </summary>
    void rndTeam() {
        delTeam();
        isViewResponse = false;
        int numTnkSum = 0;
        // With every slot cleared, reloading from the owned totals gives the free counts.
        for (int i = 0; i < 8; i++) {
            tnkVNUM[i] = GameUtil.getRecord(50 + i);
            numTnkSum += tnkVNUM[i];
        }
        List<Amy> amylsthold = new List<Amy>();
        // rnum never exceeds the total stock, and each slot takes exactly one tank, so getMaxTnk
        // below always finds one.
        int rnum = Mathf.Min(10, numTnkSum);
        for(int i = 0; i < rnum; i++) {
            int n = 0;
            int x = TNKSLT_X + TNKSLT_W * (i / 5);
            int y = TNKSLT_Y + TNKSLT_H * (i % 5);
            if (lstAmy.Count > 0) {
                bool tf = false;
                while(!tf && lstAmy.Count > 0) {
                    // Seats the highest-level Amy, then scans its listed types from last to first
                    // for one with stock. The Amy whose type equals record 21 skips the scan and
                    // is always held. Each examined Amy leaves lstAmy, either seated or held, and
                    // held ones are appended back afterwards.
                    n = getMaxAmy();
                    lstAmy[n].setActive(true);
                    setAmySlot(lstAmy[n], i, false);
                    for(int k = lstAmy[n].m_lv - 1; (k >= 0) && ( lstAmy[n].m_typ != GameUtil.getRecord(21)); k--) {
                        int r = lstAmy[n].getPrm(2 + k);
                        if (tnkVNUM[r] > 0) {
                            tf = true;
                            setTnkSlot(new Tnk(new Vector2(x, y), r), i, false);
                            k = -1;
                        }
                    }
                    if (!tf) {
                        setAmySlot(null, i, false);
                        amylsthold.Add(lstAmy[n]);
                    }
                    lstAmy.RemoveAt(n);
                }
            }
            // A slot left without a tank, because no Amy fit or the list ran out, gets the
            // highest-numbered type still in stock.
            if (tnkslot[i] == null) {
                n = getMaxTnk();
                setTnkSlot(new Tnk(new Vector2(x, y), n), i, false);
            }
        }
        while(amylsthold.Count > 0) {
            lstAmy.Add(amylsthold[0]);
            amylsthold.RemoveAt(0);
        }

        isViewResponse = true;
    }

    /// <summary>
    /// Returns the highest-numbered tank type with stock, or -1 when none remain.
    /// </summary>
    int getMaxTnk() {
        for (int i = 7; i >= 0; i--) {
            if (tnkVNUM[i] > 0) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the index of the first Amy with the highest level; the strict comparison keeps the
    /// earliest on ties. Returns 0 for an empty list or when no level is above 0.
    /// </summary>
    int getMaxAmy() {
        int k = 0;
        int powMax = 0;
        for (int i = 0; i < lstAmy.Count; i++) {
            int pow = lstAmy[i].getPrm(0);
            if (powMax < pow) {
                k = i;
                powMax = pow;
            }
        }
        return k;
    }

    /// <summary>
    /// Returns true if any slot record holds a tank; Amies are not checked. Otherwise it opens the
    /// empty-team dialog and returns false.
    /// </summary>
    public static bool chkTeamOder() {
        for (int i = 0; i < 10; i++) {
            if (GameUtil.getRecord(i + 30) >= ASSIGN) {
                return true;
            }
        }
        p_main.initDlg(p_main.DLG_NOTHING_TEAM, -1);
        return false;
    }

    //====================================================================================================
    //更新処理-team反映-game反映
    //====================================================================================================
    void Update() {
        GameUtil.playBGM("bgm_team");
        // Buttons are updated even while locked, so they still render. Tutorial and dialog steps
        // can then end the frame before any team logic runs.
        bool isLock = p_main.showDlg() || p_main.isTrl();
        updateBtn(isLock);
        if (p_main.chkTutorial(2)) {
            return;
        }
        // Tutorial step 3 blocks only while at least one Amy is in the stock list.
        if (lstAmy.Count >= 1 && p_main.chkTutorial(3)) {
            return;
        }
        if (p_main.updateDlg()) {
            return;
        }
        switch (s_execFunction) {
        case FUNC_DEL_TEAM:
            delTeam();
            s_execFunction = -1;
            break;
        case FUNC_RND_TEAM:
            rndTeam();
            s_execFunction = -1;
            break;
        }
        drawTnkStok();
        updateAllTnk();
        updateAllAmy();

        c_updateCnt += Time.deltaTime;
        // Counts down the balloon timer set by chkResponse.
        c_responseCnt -= Time.deltaTime;
    }

    void updateAllTnk() {
        // While pressed, the dragged tank follows the touch. On release, setTnkSlot either seats
        // it or refunds and destroys it.
        if (mvt != null) {
            if (GameUtil.isTouchEvent(GameUtil.TOUCH_PRESS)) {
                mvt.setPos(GameUtil.touchPos);
            } else if (GameUtil.isTouchEvent(GameUtil.TOUCH_END)) {
                setTnkSlot(mvt);
                mvt = null;
            }
        }
        if (mvt != null) {
            mvt.update(-10);
        }

        for (int i = 0; i < 10; i++) {
            int color = tnkslot[i] == null ? 0x888888 : TBL_TNKCOLOR[tnkslot[i].m_typ];
            img[IMG_SLOT_A + i].setColor(color);
            img[IMG_SLOT_M + i].setColor(color);
            img[IMG_SLOT_M + i].setActive(amyslot[i] == null);
            int spec = chkTnkSpec(tnkslot[i], amyslot[i]);
            string spr = spec == 1 ? "icn_up" : "icn_down";
            float x = img[IMG_SLOT_T + i].getPosX();
            float y = img[IMG_SLOT_T + i].getPosY() + spec * 3 * Mathf.Sin(Time.time * 10);
            img[IMG_SLOT_S + i].setActive(spec != 0);
            img[IMG_SLOT_S + i].setSprite(spr);
            img[IMG_SLOT_S + i].setPosXY(x, y);

            if (tnkslot[i] == null) {
                continue;
            }
            Vector2 pos;
            pos.x = img[IMG_SLOT_T + i].getPosX();
			pos.y = img[IMG_SLOT_T + i].getPosY();
			// Seated tanks slide to their slot at SPEED_AMY units per second. Only a tank that has
			// arrived can be picked up, inside a 40 by 40 box (AMY_H is used for both sides).
			if (tnkslot[i].m_pos != pos) {
                tnkslot[i].m_pos = Vector2.MoveTowards(tnkslot[i].m_pos, pos, SPEED_AMY * Time.deltaTime);
            } else if(mvt == null && GameUtil.isTouchEventCenter(GameUtil.TOUCH_BEGAN, (int)pos.x, (int)pos.y, AMY_H, AMY_H)) {
                mvt = tnkslot[i];
                mvtSlot = i;
                // Clearing the slot without isDestroy keeps the tank counted as used while it is
                // dragged. mvtSlot lets a drop on another slot swap the two.
                setTnkSlot(null, i);
                GameUtil.playSE("se_btn_ok");
                continue;
            }
            if (tnkslot[i] != null) {
                tnkslot[i].update(0f);
            }
        }
        // The spec panel shows the dragged tank's data and hides when nothing is dragged.
        showSpec(mvt == null ? -1 : mvt.m_typ);
    }

    /// <summary>
    /// Returns 0 for no icon, 1 for up, -1 for down. An empty slot gives 0; a tank without an Amy
    /// gives -1 only for types 6 and 7. The Amy whose type equals record 21 gives 1 with any tank;
    /// otherwise it is 1 when the tank type is listed for the Amy, else -1.
    /// </summary>
    static int chkTnkSpec(Tnk tnk, Amy amy) {
        if (tnk == null) {
            return 0;
        }
        int t = tnk.m_typ;
        if (amy == null) {
            return (t != 6 && t != 7) ? 0 : -1;
        }
        int a = amy.m_typ;
        if (a == GameUtil.getRecord(21)) {
            return 1;
        }
        for (int i = 0; i < amy.m_lv; i++) {
            if (amy.getPrm(2 + i) == t) {
                return 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Clear mode: a null tank with a slot id empties the slot and its record; isDestroy also
    /// refunds and destroys the old tank, otherwise the caller keeps it. Place mode: a slot id
    /// seats directly and decrements stock, while -1 seats into the first slot whose 198 by 38 box
    /// crosses the tank's 38 by 38 box.
    /// </summary>
    void setTnkSlot(Tnk tnk, int slotId = -1, bool isDestroy = false) {
        if (tnk == null && slotId != -1) {
            GameUtil.setRecord(30 + slotId, 0);
            if (isDestroy && tnkslot[slotId] != null) {
                tnkVNUM[tnkslot[slotId].m_typ]++;
                tnkslot[slotId].Destroy();
            }
            tnkslot[slotId] = null;
            return;
        }
        for (int i = 0; i < 10; i++) {
            Rect slot = new Rect();
            Rect tnkp = new Rect();
            slot.center = new Vector2(img[IMG_SLOT_T + i].getPosX(), img[IMG_SLOT_T + i].getPosY());
            tnkp.center = tnk.m_pos;
            tnkp.height = tnkp.width = 38;
            slot.width = 198;
            slot.height = 38;
            // With a slot id the test passes at i = 0, and i jumps straight to that slot.
            if (GameUtil.isCrossRect(slot, tnkp) || slotId != -1) {
                if (slotId != -1) {
                    i = slotId;
                    tnkVNUM[tnk.m_typ]--;
                }
                // A tank dragged from a button refunds and destroys the occupant. A tank dragged
                // from another slot swaps: the occupant moves into mvtSlot with its record
                // rewritten, then slides there in updateAllTnk.
                if (tnkslot[i] != null) {
                    if (mvtSlot == -1) {
                        tnkVNUM[tnkslot[i].m_typ]++;
                        tnkslot[i].Destroy();
                        tnkslot[i] = null;
                    } else {
                        tnkslot[mvtSlot] = tnkslot[i];
                        GameUtil.setRecord(30 + mvtSlot, ASSIGN + tnkslot[i].m_typ);
                        tnkslot[i] = null;
                    }
                }
                tnkslot[i] = tnk;
                GameUtil.setRecord(30 + i, ASSIGN + tnk.m_typ);
                GameUtil.playSE("se_btn_ok");
                tnk = null;
                break;
            }
        }
        // No slot was hit, so the tank taken from stock is refunded.
        if (tnk != null) {
            tnkVNUM[tnk.m_typ]++;
            tnk.Destroy();
        }
    }

    /// <summary>
    /// Last type shown by showSpec, so text is rebuilt only on change. It starts at -1, so hidden
    /// calls return early and the panel is not built until a tank is dragged.
    /// </summary>
    int lastSpec = -1;

    void showSpec(int tnkId) {
        if (lastSpec == tnkId) {
            return;
        }
        // Builds the panel once: title txt[0] at size 24, subtitle txt[1], then five label/value
        // pairs. Pair i sits in column i%2 (200 apart) and row i/2 (24 apart).
        if(txt == null) {
            int x = -188;
            int y = -130;
            img[IMG_SPEC] = new GameSprite("i_spec", "UI", new Vector3(0, y));
            lastSpec = -1;
            txt = new GameText[12];
            txt[0] = new GameText(string.Empty, 0f, y + 65, 4);
            txt[1] = new GameText(string.Empty, x, y + 20, 2);
            for (int i = 0; i < 5; i++) {
                int X = x + 200 * (i % 2);
                int Y = y - 24 - 24 * (i / 2);
                txt[2 + i] = new GameText(string.Empty, X, Y, 2);
                txt[7 + i] = new GameText(string.Empty, X + 50, Y, 2);
                txt[7 + i].setFontColor(0xFFCE10);
            }
            for (int i = 0; i < txt.Length; i++) {
                txt[i].setFontSize(i == 0 ? 24 : 20);
            }
        }
        lastSpec = tnkId;
        if (tnkId != -1) {
            // Field 0 is the title and field 1 the subtitle; fields 2–6 are each split after three
            // characters into a label and a yellow value. The resource needs at least seven
            // fields, each of fields 2–6 at least three characters long, or the indexing or
            // Substring throws.
            string s = GameUtil.getTextResouce("j_spec_tnk", tnkId);
            string[] ss = s.Split('|');
            for (int j = 0; j < 2; j++) {
                txt[j].setText(ss[j]);
            }
            for (int j = 0; j < 5; j++) {
                txt[2 + j].setText(ss[2 + j].Substring(0, 3));
                txt[7 + j].setText(ss[2 + j].Substring(3));
            }
            img[IMG_SPEC].setColor(TBL_TNKCOLOR[tnkId]);
        }
        for (int i = 0; i < txt.Length; i++) {
            txt[i].setActive(tnkId != -1);
        }
        img[IMG_SPEC].setActive(tnkId != -1);
    }

    /// <summary>
    /// Returns the first '|'-separated field of the tank's spec text.
    /// </summary>
    public static string tankName(int tnkId) {
        string s = GameUtil.getTextResouce("j_spec_tnk", tnkId);
        string[] ss = s.Split('|');
        return ss[0];
    }
    
    void updateAllAmy() {
        if (mva != null) {
            if (GameUtil.isTouchEvent(GameUtil.TOUCH_PRESS)) {
                mva.setPos(GameUtil.touchPos);
            } else if (GameUtil.isTouchEvent(GameUtil.TOUCH_END)) {
                // On release, setAmySlot seats the dragged Amy or appends it to the stock list.
                setAmySlot(mva);
                mva = null;
            }
        }
        if (mva != null) {
            mva.update(-10, true);
        }

        for (int i = 0; i < amyslot.Length; i++) {
            if (amyslot[i] == null) {
                continue;
            }
            int slt = -1;
            if (tnkslot[i] != null) {
                slt = tnkslot[i].m_typ;
            }
            Amy amy = amyslot[i];
            Vector2 pos;
            pos.x = img[IMG_SLOT_A + i].getPosX();
			pos.y = img[IMG_SLOT_A + i].getPosY();
			// Seated Amies slide to their slot and can be picked up only after arriving.
			// setAmySlot(null, i) marks the Amy OFFDAY and clears the slot without adding it to
			// the list, since the drag now holds it; resetting c_responseCnt hides the balloon.
			if (amy.m_pos != pos) {
                amy.m_pos = Vector2.MoveTowards(amy.m_pos, pos, SPEED_AMY * Time.deltaTime);
            } else if(mva == null && GameUtil.isTouchEventCenter(GameUtil.TOUCH_BEGAN, (int)pos.x, (int)pos.y, AMY_W, AMY_H)) {
                setAmySlot(null, i);
                mva = amy;
                mvaSlot = i;
                amy = null;
                c_responseCnt = 0;
                GameUtil.playSE("se_btn_ok");
                continue;
            }
            if (amy != null) {
                amy.chkPowDown(slt);
                amy.update(0);
            }
        }
        int lstNum = lstAmy.Count;
        // Walking backwards lets RemoveAt(i) leave the still-unvisited lower indices in place.
        for (int i = lstNum - 1; i >= 0; i--) {
            Amy amy = lstAmy[i];
            // Only pieces within x -240 to 240, the two on-screen columns, are shown, and only
            // shown ones can be picked up.
            amy.setActive(-240 <= amy.m_pos.x && amy.m_pos.x <= 240);
            // Stock entries never show the mismatch frame.
            amy.m_isPowDown = false;
            Vector2 pos;
            // Target column is i/4 shifted left by amyOffX, so a page change makes the list slide.
            pos.x = AMYSTK_X + AMYSTK_W * ((i / 4) - amyOffX);
            pos.y = AMYSTK_Y + AMYSTK_H * (i % 4);
            if (amy.m_pos != pos) {
                amy.m_pos = Vector2.MoveTowards(amy.m_pos, pos, SPEED_AMY * Time.deltaTime);
            } else if(mva == null && amy.getActive() && GameUtil.isTouchEventCenter(GameUtil.TOUCH_BEGAN, (int)pos.x, (int)pos.y, AMY_W, AMY_H)) {
                mva = amy;
                mvaSlot = -1;
                lstAmy.RemoveAt(i);
                GameUtil.playSE("se_btn_ok");
                amy = null;
                // Pages back when a removal empties the last page: 5 Amies at offset 1 minus one
                // leaves 4 <= 4, so the offset becomes 0.
                if(amyOffX > 0) {
                    if(lstAmy.Count <= amyOffX * 4) {
                        amyOffX--;
                    }
                }
                continue;
            }
            if (amy != null) {
                amy.update(0);
            }
        }
        if(img[IMG_BLOON] == null) {
            img[IMG_BLOON] = new GameSprite("bln_ok", "UI", new Vector3(0, 0, -10));
            // The negative timer makes the new balloon start hidden.
            c_responseCnt = -1;
        }
        img[IMG_BLOON].setActive(c_responseCnt > 0);
    }

    /// <summary>
    /// Clear mode: a null Amy with a slot id marks the slot's Amy OFFDAY and empties the slot
    /// record; isAddList also moves the object back to lstAmy. Place mode works like setTnkSlot but
    /// uses 160 by 30 boxes at the slots' Amy positions.
    /// </summary>
    void setAmySlot(Amy amy, int slotId = -1, bool isAddList = false) {
        if (amy == null && slotId != -1) {
            int e = GameUtil.getRecord(slotId + 40) - ASSIGN;
            if (0 <= e) {
                GameUtil.setRecord(e + 60, OFFDAY);
            }
            GameUtil.setRecord(slotId + 40, 0);
            if (isAddList && amyslot[slotId] != null) {
                lstAmy.Add(amyslot[slotId]);
            }
            amyslot[slotId] = null;
            return;
        }
        for (int i = 0; i < 10; i++) {
            Rect slot = new Rect();
            Rect amyp = new Rect();
            slot.center = new Vector2(img[IMG_SLOT_A + i].getPosX(), img[IMG_SLOT_A + i].getPosY());
            amyp.center = amy.m_pos;
            amyp.width = slot.width = AMY_W;
            amyp.height = slot.height = 30f;
            if (GameUtil.isCrossRect(slot, amyp) || slotId != -1) {
                if (slotId != -1) {
                    i = slotId;
                }
                if (amyslot[i] != null) {
                    // An Amy dragged from the list sends the occupant to the stock list, marked
                    // OFFDAY. An Amy dragged from a slot swaps, moving the occupant into mvaSlot.
                    if (mvaSlot == -1) {
                        GameUtil.setRecord(60 + amyslot[i].m_typ, OFFDAY);
                        lstAmy.Add(amyslot[i]);
                    } else {
                        amyslot[mvaSlot] = amyslot[i];
                        GameUtil.setRecord(40 + mvaSlot, amyslot[i].m_typ + ASSIGN);
                    }
                    amyslot[i] = null;
                }
                amyslot[i] = amy;
                GameUtil.setRecord(40 + i, amy.m_typ + ASSIGN);
                // Records both the slot contents and the Amy's seated state.
                GameUtil.setRecord(60 + amy.m_typ, ASSIGN);
                GameUtil.playSE("se_btn_ok");
                chkResponse(i, amy);
                amy = null;
                break;
            }
        }
        // No slot was hit, so the Amy returns to the stock list.
        if (amy != null) {
            lstAmy.Add(amy);
        }
    }

    /// <summary>
    /// Shows a balloon for 2 s by the slot's Amy part: bln_vg for the Amy whose type equals record
    /// 21, bln_ng when the slot's tank is not one of its types, and bln_ok otherwise. An empty tank
    /// record gives -100, which chkPowDown treats as no tank. Slot 0 puts it at (-152, 277).
    /// </summary>
    void chkResponse(int slot, Amy amy) {
        // Skips when the balloon sprite is not built yet or responses are disabled, as during
        // Awake and rndTeam.
        if(img[IMG_BLOON] == null || !isViewResponse) {
            return;
        }
        int tnk = GameUtil.getRecord(slot + 30) - ASSIGN;
        int ldr = amy.m_typ;
        string spr = "bln_ok";
        if (GameUtil.getRecord(21) == ldr) {
            spr = "bln_vg";
        } else if (amy.chkPowDown(tnk)) {
            spr = "bln_ng";
        }
        float x = TNKSLT_X + TNKSLT_W * (slot / 5) + 110 - 62;
        float y = TNKSLT_Y + TNKSLT_H * (slot % 5) + 27;
        img[IMG_BLOON].setPosXY(x, y);
        img[IMG_BLOON].setSprite(spr);
        c_responseCnt = 2f;
    }
}
