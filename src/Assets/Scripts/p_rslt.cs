/*
 * Shows the post-battle result screen from static battle data and writes its rewards to saved
 * records. During play, resetRec clears the shared lists and bonus flags, and addScore, lostTnk
 * and addPnl fill them. Awake reads them once to update records, roll a gacha reward per earned
 * bonus, reconcile lost tanks through chkMsg and build every sprite hidden. Update then walks step
 * from 0 to 10, revealing each group in turn, with a touch finishing the current step at once;
 * buttons appear only at step 10.
 */
using UnityEngine;
using System.Collections.Generic;

public class p_rslt : MonoBehaviour 
{
	/// <summary>
	/// Fixed sprites sit at 0 to 3, four bonus labels from IMG_BONUS, then 12-entry blocks from
	/// IMG_SCORE, IMG_LOST and IMG_GACHA.
	/// </summary>
	GameSprite[]	img;

	private const int IMG_BG		=  0;
	private const int IMG_HEAD		=  1;
	private const int IMG_MSG		=  2;
	private const int IMG_GID		=  3;
	private const int IMG_BONUS		=  4;
	private const int IMG_SCORE		=  8;
	private const int IMG_LOST		= 20;
	private const int IMG_GACHA		= 32;

	private const int IMG_MAX		= 50;

	GameSprite[]	btn;

	private const int BTN_NEXT	= 0;
	private const int BTN_TEAM	= 1;

	private const int BTN_NUM	= 2;

	GameText[]		txt;

	/// <summary>
	/// Text rows start at txtY and step down by lineH, with row 3 moved a further l3offY: 210, 120,
	/// 30, -90.
	/// </summary>
	private const int lineH		= -90;
	private const int txtY		= 210;
	private const int imgX		= -200;
	private const int imgY		= 175;
	private const int l3offY	= -30;

	/// <summary>
	/// open counts items revealed in the current step and c_updateCnt is seconds since the step
	/// began; Update resets both whenever step changes.
	/// </summary>
	private int	step;

	private int open;
	private float c_updateCnt;

	public static bool	isWin			= false;
	/// <summary>
	/// Per slot, the tank type lost from it, or -1 when the slot lost nothing.
	/// </summary>
	public static int[]	dmgSlot			= new int[10];
	public static List<int> lstScr		= new List<int>();
	public static List<int> lstDmg		= new List<int>();
	public static List<int> lstPnl		= new List<int>();
	/// <summary>
	/// Indexed by the BNS_ constants; Update clears each flag as it shows it.
	/// </summary>
	private static bool[]	isBonus		= new bool[4];
public static int useStokTnk = 0;


	private const int BNS_FASTCLAER	= 0;
	private const int BNS_TANKSCR10	= 1;
	private const int BNS_BASEDSTRY	= 2;
	private const int BNS_NO_DAMAGE	= 3;

	/// <summary>
	/// Starts at the count of battle panels and grows as bonus rewards are shown, so it also picks
	/// the next free IMG_GACHA icon.
	/// </summary>
	private int viewPnlNum;

	private int moveImg;
	private Vector2	go2;

	private string bgm;

	void Awake() 
	{
		float sz = 0.75f;
		img = new GameSprite[IMG_MAX];
		img[IMG_BG]		= new GameSprite("bg_rslt", "Back", new Vector3(0,0,0), null, null);
		img[IMG_BG].setScale(sz);

		img[IMG_HEAD]	= new GameSprite("top_edit", "Back", new Vector3(0,0,-10), null, null);
		img[IMG_HEAD].setScale(sz);
		float tmpY = 236 + img[IMG_HEAD].getHeight() * sz / 2f;
		img[IMG_HEAD].setPosXY(0,tmpY);

		// gidNum is twice rnd(2), forced to 0 when record 11 is 0.
		int gidNum = GameUtil.rnd(2)*2;
		if(GameUtil.getRecord(11) == 0)
		{
			gidNum = 0;
		}
		img[IMG_GID]	= new GameSprite("trl_gid"+gidNum, "Back", new Vector3(160,-175,-10), null, null);

		string strSgn = (isWin ? "sgn_youwin" : "sgn_youlose");
		img[IMG_MSG]	= new GameSprite(strSgn, "Front", new Vector3(0,267,0), null, null);

		btn = new GameSprite[BTN_NUM];
		btn[BTN_NEXT]	= new GameSprite("btn_next", "UI", new Vector3(200,-280,0), null, null);
		btn[BTN_TEAM]	= new GameSprite("btn_team", "UI", new Vector3(-200,-280,0), null, null);
btn[BTN_NEXT].setActive(false);
btn[BTN_TEAM].setActive(false);

		bgm	= (isWin ? "jgl_rslt_win" : "jgl_rslt_lose");

		int chkMode = GameUtil.getRecord(10);
		if(chkMode == 0)
		{
			if(isWin)
			{
				UnityEngine.Debug.Log("rslt:Win");
				int s = GameUtil.getRecord(11);
				int r = GameUtil.getRecord(12);
				// Fast-clear bonus when record 11 has reached record 12, which then advances by
				// one; above 30, record 23 gains s/5, e.g. s = 42 adds 8.
				if(s >= r)
				{
					isBonus[BNS_FASTCLAER] = true;
					GameUtil.addRecord(12, 1);
				}
				if(s > 30)
				{
					GameUtil.addRecord(23, s/5);
				}
				// victory 
				GameUtil.addRecord(28, 1);
			}
			else
			{
				// stgL is record 11 divided by 10, e.g. 27 gives 2, so a nonzero record 292 is
				// cleared and record 19 set to 102; these are the same 290-based records the
				// other-mode win stamps with nowSec.
				int stgN = GameUtil.getRecord(11);
				int stgL = stgN / 10;
				if(stgL <= 4)
				{
					if(GameUtil.getRecord(290+stgL) != 0)
					{
						GameUtil.setRecord(290+stgL, 0);
						GameUtil.setRecord(19, 100+stgL);
					}
				}
			}
		}
		else if(chkMode == 4)
		{
			if(isWin)
			{
				isBonus[BNS_FASTCLAER] = true;
				GameUtil.setRecord(24, 1);
				GameUtil.addRecord(23, 10);
			}
			else
			{
				GameUtil.addRecord(23, 5);
			}
		}
		else
		{
			if(isWin)
			{
				isBonus[BNS_FASTCLAER] = true;
				int stgN = GameUtil.getRecord(11);
				GameUtil.setRecord(290+stgN, GameUtil.nowSec());
				GameUtil.setRecord(20, 100+stgN);
			}
		}

		if(!isWin)
		{
			isBonus[BNS_NO_DAMAGE] = false;
		}

		// Entries other than 100 are tanks; ten or more earn the TANKSCR10 bonus.
		int tnkNum = 0;
		for(int i = 0; i < lstScr.Count; i ++)
		{
			if(lstScr[i] != 100)
			{
				tnkNum++;
			}
			if(tnkNum >= 10)
			{
				isBonus[BNS_TANKSCR10] = true;
			}
		}
		// Moves the first 100 entry to the end so the base icon is drawn after the tank icons.
		if(isBonus[BNS_BASEDSTRY])
		{
			for(int i = 0; i < lstScr.Count; i ++)
			{
				if(lstScr[i] == 100)
				{
					lstScr.RemoveAt(i);
					lstScr.Add(100);
					break;
				}
			}
		}


		// Battle panels show from the start; each earned bonus appends one gacha roll, revealed
		// later in steps 3 to 6.
		viewPnlNum = lstPnl.Count;
		for(int r = 0; r < isBonus.Length; r ++)
		{
			if(isBonus[r])
			{
				lstPnl.Add(execGacha());
			}
		}

		// Entries equal to 9 are rerolled through execGacha; values below 11 add one to record
		// 50+value, while values of 200 and above were already saved by execGacha.
		for(int i = 0; i < lstPnl.Count; i ++)
		{
			int itmN = lstPnl[i];
			if(itmN == 9)
			{
				itmN = lstPnl[i] = execGacha();
			}
			if(itmN < 11)
			{
				GameUtil.addRecord(50+itmN, 1, 99);
			}
		}

		// Runs after rewards are added, so new tanks in records 50 onward can cover the losses it
		// checks.
		chkMsg();

		txt = new GameText[6];
		txt[0]		= new GameText(p_edit.strStgLbl, 0, 324, 4);
		txt[0].setFontSize(26);

		for(int i = 0; i < 4; i ++)
		{
			int x = -220;
			int y = txtY+lineH*i;
			string str = GameUtil.getTextResouce("j_rslt", i);
			if(i == 3)
			{
				y += l3offY;
			}
			txt[i+1]		= new GameText(str, x, y, 2);
		}
		// Message 4, 5 or 6 by useStokTnk, in red when a lost tank could not be replaced.
		txt[5]		= new GameText(GameUtil.getTextResouce("j_rslt", 4+useStokTnk), -220, -210, 2);
		txt[5].setActive(false);
		if(useStokTnk == 2)
		{
			txt[5].setFontColor(0xff0000);
		}

		for(int i = 0; i < lstScr.Count; i ++)
		{
			int idx = lstScr[i];
			int x = imgX+40*i;
			int y = imgY;
			string fnm = (idx==100 ? "rslt_base2p" : "tnk_e"+idx+"_0");
			img[IMG_SCORE+i]	= new GameSprite(fnm, "Char", new Vector3(x,y,0), null, null);
			img[IMG_SCORE+i].setActive(false);
		}
		for(int j = 0; j < lstDmg.Count; j ++)
		{
			int idx = lstDmg[j];
			int x = imgX+40*j;
			int y = 85;
			string fnm = (idx==100 ? "til_base1p" : "tnk_m"+idx+"_0");
			img[IMG_LOST+j]	= new GameSprite(fnm, "Char", new Vector3(x,y,0), null, null);
			img[IMG_LOST+j].setActive(false);
		}

		// bssX counts earned bonuses placed so far, so earned labels fill a two-column grid in
		// order: (-140,-5), (60,-5), (-140,-41); unearned labels share the next free cell and stay
		// hidden.
		int bssX = 0;
		for(int i = 0; i < 4; i ++)
		{
			int x = -140 + 200*(bssX%2);
			int y = -5 - (bssX/2)*36;
			img[IMG_BONUS+i]	= new GameSprite("rslt_bonus", "UI", new Vector3(x, y, 0), "anm"+i, null);
			img[IMG_BONUS+i].setActive(false);
			if(isBonus[i])
			{
				bssX++;
			}
		}

		// Only the first viewPnlNum icons, the battle panels, start visible, each with a
		// placeholder sprite until step 8.
		for(int i = 0; i < 12; i ++)
		{
			int x = imgX+40*i;
			int y = -125;
			img[IMG_GACHA+i]= new GameSprite("itm_tank", "Char", new Vector3(x,y,0), null, null);
			img[IMG_GACHA+i].setActive(i < viewPnlNum);
		}

		step = 0;
		open = 0;
		c_updateCnt = 0;
	}
	
	/// <summary>
	/// Records 30 to 39 hold 100 plus a tank type per slot (below 100 is empty) and records 50 to
	/// 57 the owned counts. Each filled slot uses one owned tank, and a lost slot also removes one
	/// from its record. Each lost slot then takes a spare of its type if one remains (useStokTnk
	/// 1); otherwise its slot record becomes 0 and useStokTnk 2, which later slots cannot lower.
	/// </summary>
	public static void chkMsg()
	{
		useStokTnk = 0;
		int[] myTnk = new int[8];
		for(int i = 0; i < 8; i ++)
		{
			myTnk[i] = GameUtil.getRecord(50+i);
		}
		for(int i = 0; i < 10; i ++)
		{
			int s = GameUtil.getRecord(30+i);
			s -= 100;
			if(s < 0) continue;

			// Example: slot 2 saved as 103, record 53 at 1, dmgSlot[2] = 3: record 53 drops to 0,
			// no spare remains, so record 32 is cleared and useStokTnk is 2; with record 53 at 2 a
			// spare remains and useStokTnk is 1.
			myTnk[s] -= 1;
			if(dmgSlot[i] != -1)
			{
				GameUtil.addRecord(50+s, -1);
			}
		}
		for(int i = 0; i < 10; i ++)
		{
			if(dmgSlot[i] == -1) continue;

			int s = dmgSlot[i];
			if(myTnk[s] > 0)
			{
				myTnk[s] -= 1;
				if(useStokTnk < 2)
				{
					useStokTnk = 1;
				}
			}
			else
			{
				GameUtil.setRecord(30+i, 0);
				useStokTnk = 2;
			}
		}
	}

	void OnDestroy()
	{
		img = GameSprite.DestroyAry(img);
		btn = GameSprite.DestroyAry(btn);
		txt = GameText.DestroyAry(txt);
	}

	/// <summary>
	/// When isLock is true buttons are only greyed. Otherwise a release inside the 60 by 60 box
	/// changes scene and ends the loop, a press enlarges and greys, and otherwise scale eases back.
	/// </summary>
	private void updateBtn(bool isLock)
	{
		float btnW = 200f;
		
		for(int i = 0; i < btn.Length; i ++)
		{
			if(btn[i] == null) continue;
			if(!btn[i].getActive()) continue;
			// Hit boxes use fixed x values, not the swaying sprite position.
			int x = (i==BTN_NEXT?200:imgX);
			int y = (int)btn[i].getPosY();
			int w = 60;
			int h = 60;
			
			if(isLock)
			{
				btn[i].setColor(0xaaaaaa);
			}
			else
			{
				if(GameUtil.isTouchEventCenter(GameUtil.TOUCH_END, x, y, w, h))
				{
					switch(i)
					{
					case BTN_NEXT:
						// ok
						GameUtil.playSE("se_btn_ok");
						p_main.changeScene(1);
						break;
						
					case BTN_TEAM:
						// team
						GameUtil.playSE("se_btn_ok");
						p_main.changeScene(5);
						break;
					}
					break;
				}
				else if(GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS, x, y, w, h))
				{
					btn[i].setScale(1.2f);
					btn[i].setColor(0xaaaaaa);
				}
				else
				{
					if(i == 0)
					{
						// Next button x swings between 192 and 208.
						btnW = 200 + 8 * Mathf.Sin(Time.time * 5);
					}
					btn[i].setScaleGo2One(Time.deltaTime);
					btn[i].setColor(0xffffff);
				}
			}
			// btnW stays 200 while the next button is locked or pressed.
			if(i == 0)
			btn[0].setPosXY(btnW, -280);
		}

	}

	/// <summary>
	/// NO_DAMAGE starts true and is cleared by lostTnk or by a loss in Awake.
	/// </summary>
	public static void resetRec()
	{
		for(int i = 0; i < 10; i ++)
		{
			dmgSlot[i] = -1;
		}

		while(lstScr.Count > 0)
		{
			lstScr.RemoveAt(0);
		}
		while(lstDmg.Count > 0)
		{
			lstDmg.RemoveAt(0);
		}
		while(lstPnl.Count > 0)
		{
			lstPnl.RemoveAt(0);
		}

		// bonus
		isBonus[BNS_FASTCLAER] = false;
		isBonus[BNS_BASEDSTRY] = false;
		isBonus[BNS_TANKSCR10] = false;
		isBonus[BNS_NO_DAMAGE] = true;
	}

	public static void addScore(int tnkTyp)
	{
		if(tnkTyp == 100)
		{
			isBonus[BNS_BASEDSTRY] = true;
		}
		lstScr.Add(tnkTyp);
	}

	/// <summary>
	/// slot must be 0 to 9, the size of dmgSlot.
	/// </summary>
	public static void lostTnk(int slot, int tnkTyp)
	{
		dmgSlot[slot] = tnkTyp;
		isBonus[BNS_NO_DAMAGE] = false;
		lstDmg.Add(tnkTyp);
	}

	public static void addPnl(int pnlTyp)
	{
		lstPnl.Add(pnlTyp);
	}

	// Update is called once per frame
	void Update () 
	{
		GameUtil.playBGM(bgm);

		updateBtn(p_main.isTrl());

		// At the final step a true chkTutorial(8) returns before anything below, so buttons stay
		// hidden and the timer stops.
		if(step == 10)
		{
			if ( p_main.chkTutorial( 8 ) ) return;
		}

		// A touch in the 480 by 480 centre area finishes the current step at once.
		bool isTouch = GameUtil.isTouchEventCenter(GameUtil.TOUCH_BEGAN, 0, 0, 480, 480);

		int chkStp = step;
		switch(step)
		{
		case 0:
			if(c_updateCnt > 1f || isTouch)
			{
				step++;
			}
			break;
		case 1:
			// c_c is -10 at step start, 0 after one second, then gains one per 0.1 s: with 3
			// scores icons show at 1.0, 1.1 and 1.2 s and the step ends at 1.3 s; an empty list
			// ends it after 1 s.
			int c_c = (int)(c_updateCnt*10) - 10;
			if(isTouch)
			{
				GameUtil.playSE("se_scorecount");
				for(int i = 0; i < lstScr.Count; i ++)
				{
					img[IMG_SCORE+i].setActive(true);
				}
				step ++;
			}
			else
			{
				if(c_c >= open && open < lstScr.Count)
				{
					c_c = open;
					GameUtil.playSE("se_scorecount");
					img[IMG_SCORE+open].setActive(true);
					open ++;
				}
				if(lstScr.Count <= c_c)
				{
					step ++;
				}
			}
			break;
		case 2:
			// Same timing as step 1, for lost tanks.
			int lc_c = (int)(c_updateCnt*10) - 10;
			if(isTouch)
			{
				GameUtil.playSE("se_scorecount");
				for(int i = 0; i < lstDmg.Count; i ++)
				{
					img[IMG_LOST+i].setActive(true);
				}
				step ++;
			}
			else
			{
				if(lc_c >= open && open < lstDmg.Count)
				{
					lc_c = open;
					GameUtil.playSE("se_scorecount");
					img[IMG_LOST+open].setActive(true);
					open ++;
				}
				if(lstDmg.Count <= lc_c)
				{
					step ++;
				}
			}
			break;
		case 3:
		case 4:
		case 5:
		case 6:
			// Steps 3 to 6 each handle bonus step-3; an earned one shows its label and reward
			// icon, then holds the step 1.25 s through the negative timer, while an unearned one
			// advances next frame.
			int bssX = (step-3);
			if(isTouch)
			{
				int cnt = 0;
				for(int i = 0; i < 4; i ++)
				{
					bssX = i;
					if(isBonus[bssX])
					{
						// The reward icon starts 70 units right of its label; step 7 moves it into
						// the row.
						float fx = img[IMG_BONUS+bssX].getPosX() + 70;
						float fy = img[IMG_BONUS+bssX].getPosY();
						img[IMG_GACHA+viewPnlNum].setPosXY(fx, fy);
						img[IMG_GACHA+viewPnlNum].setActive(true);
						img[IMG_BONUS+bssX].setActive(true);
						viewPnlNum ++;
						isBonus[bssX] = false;
						cnt++;
					}
				}
				if(cnt > 0)
				{
					GameUtil.playSE("se_1UP");
				}
				step = 7;
			}
			else
			{
				if(isBonus[bssX])
				{
					GameUtil.playSE("se_1UP");
					float fx = img[IMG_BONUS+bssX].getPosX() + 70;
					float fy = img[IMG_BONUS+bssX].getPosY();
					img[IMG_GACHA+viewPnlNum].setPosXY(fx, fy);
					img[IMG_GACHA+viewPnlNum].setActive(true);
					img[IMG_BONUS+bssX].setActive(true);
					viewPnlNum ++;
					isBonus[bssX] = false;
					c_updateCnt = -1.25f;
				}
				if(c_updateCnt > 0)
				{
					step ++;
				}
			}
			break;
		case 7:
			// Icons move at 640 units per second; the loop stops at the first icon whose
			// MoveTowards returns false, so icons settle in order and the step ends only when all
			// 12 return true.
			bool isInTarget = true;
			if(isTouch)
			{
				for(int i = 0; i < 12; i ++)
				{
					if(img[IMG_GACHA+i] == null) continue;
					
					go2.x	= imgX+40*i;
					go2.y	= -125;
					
					img[IMG_GACHA+i].setPosXY(go2.x, go2.y);
				}
				step ++;
			}
			else
			{

				for(int i = 0; i < 12; i ++)
				{
					if(img[IMG_GACHA+i] == null) continue;
					
					go2.x	= imgX+40*i;
					go2.y	= -125;
					
					if(!img[IMG_GACHA+i].MoveTowards(go2, 40f*16*Time.deltaTime))
					{
						isInTarget = false;
						break;
					}
				}
				if(isInTarget)
				{
					step ++;
				}
			}
			break;
		case 8:
			// pc is -1 at step start and gains one per 0.5 s, so rewards reveal from 0.5 s at
			// half-second spacing; the step ends once pc exceeds lstPnl.Count.
			int pc = (int)(c_updateCnt*2) - 1;
			if(isTouch)
			{
				for(int i = 0; i < lstPnl.Count; i ++)
				{
					pc = i;
					int itmN = lstPnl[pc];
					// Values of 200 and above come from execGacha; typN picks the name text and
					// the rslt_amy animation from TBL_AMYPRM.
					if(itmN >= 200)
					{
						int typN = itmN-200;
						int mkN = def.TBL_AMYPRM[typN, 0]-1;
						string sTxt = GameUtil.getTextResouce("j_name_amy", typN);
						img[IMG_GACHA+pc].setSprite("rslt_amy", "anm"+mkN);
						UnityEngine.Debug.Log("id:"+typN+" "+sTxt);
					}
					else
						img[IMG_GACHA+pc].setSprite("tnk_m"+itmN+"_0");
				}
				if(lstPnl.Count > 0)
				{
					GameUtil.playSE("se_itemget");
				}
				step ++;
			}
			else
			{
				if(pc >= open && open < lstPnl.Count)
				{
					pc = open;
					GameUtil.playSE("se_itemget");
					int itmN = lstPnl[pc];
					if(itmN >= 200)
					{
						int typN = itmN-200;
						int mkN = def.TBL_AMYPRM[typN, 0]-1;
						string sTxt = GameUtil.getTextResouce("j_name_amy", typN);
						img[IMG_GACHA+pc].setSprite("rslt_amy", "anm"+mkN);
						UnityEngine.Debug.Log("id:"+typN+" "+sTxt);
					}
					else
						img[IMG_GACHA+pc].setSprite("tnk_m"+itmN+"_0");
					open ++;
				}
				if(lstPnl.Count < pc)
				{
					step ++;
				}
			}
			break;
		case 9:
			if(!txt[5].getActive())
			{
				GameUtil.playSE("se_itemget");
				txt[5].setActive(true);
			}
			if(c_updateCnt >= 1)
			{
				step++;
			}
			break;
		case 10:
			btn[0].setActive(true);
			btn[1].setActive(true);
			break;
		}

		// Any step change restarts the per-step counters.
		if(chkStp != step)
		{
			open = 0;
			c_updateCnt = 0;
			go2 = Vector2.zero;
		}
		c_updateCnt += Time.deltaTime;
	}

	/// <summary>
	/// With lv at -1 the level comes from def.getStgPrm on record 11 and the milestone check
	/// applies; a given lv skips it. The column comes from rnd(50).
	/// </summary>
	public static int execGacha(int lv = -1)
	{
		int gageN = GameUtil.getRecord(11);
		
		UnityEngine.Debug.Log("execGacha stgIdx:"+gageN);

		bool isSeqGacha = false;
		if(lv == -1)
		{
			lv = def.getStgPrm(gageN, 13);
			isSeqGacha = true;
		}
		int itm	= GameUtil.rnd(50);
		
		if(isSeqGacha)
		{
			int gNo = GameUtil.getRecord(11)+1;
			int tNo = GameUtil.getRecord(13);
			// Example: record 11 at 9 and record 13 at 1 give gNo 10, so record 13 becomes 2 and
			// the column comes from rnd(45,49).
			if(
			(tNo == 0 && gNo >= 3)
			||	
			(tNo == 1 && gNo >= 10)
			||	
			(tNo == 2 && gNo >= 20)
			||	
			(tNo == 3 && gNo >= 30)
			||	
			(tNo == 4 && gNo >= 40)
			||	
			(tNo == 5 && gNo >= 50)
			)
			{
				GameUtil.addRecord(13, 1);
				itm	= GameUtil.rnd(45,49);
			}
		}

		int rt = def.TBL_GACHA[lv, itm];

		// Candidates are the 32 entries with TBL_AMYPRM rank at most rt-10 and record 60+i still
		// 0; with none, column 42 is used, otherwise one is picked, its record set to 200 so it is
		// not offered again, and 200 plus its index returned.
		if(rt >= 11)
		{
			int amyN = rt-10;
			List<int> amylst = new List<int>();
			for(int i = 0; i < 32; i ++)
			{
				if(amyN >= def.TBL_AMYPRM[i, 0])
				{
					if(GameUtil.getRecord(60+i) == 0)
					{
						amylst.Add(i);
					}
				}
			}
			if(amylst.Count == 0)
			{
				rt = def.TBL_GACHA[lv, 42];
			}
			else
			{
				itm	= GameUtil.rnd(amylst.Count);
				rt = amylst[itm];
				GameUtil.setRecord(60+rt, 200);
				rt += 200;
			}
			while(amylst.Count > 0)
			{
				amylst.RemoveAt(0);
			}
			amylst = null;
		}
		UnityEngine.Debug.Log("execGacha item:"+rt);
		return rt;
	}
}
