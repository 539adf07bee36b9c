/*
 * Runs a menu screen. Awake builds the background, three buttons placed off to the right and a
 * fourth button, locking buttons 1 and 2 while record 12 is below 5. Update first plays an intro:
 * the background and fourth button fade in, each of the three buttons in turn slides into its
 * slot, and each shakes briefly after landing. Once demoStep reaches 3, touches are handled unless
 * p_main.updateDlg returns true. A release on an unlocked button changes the scene or opens a
 * store page. c_updateCnt times the fade and the slides, then drives an idle pulse.
 */
using UnityEngine;

public class p_menu : MonoBehaviour {
	// ========================================================================
	// 定数定義
	// const defines
	// ========================================================================
	const float DIST_MOVE=1000;
	/// <summary>
	/// Indices into img; the lock mark for button i is stored at img[1+i].
	/// </summary>
	const int   IMG_BG=0,IMG_LOCK=1;

	// ========================================================================
	// メンバ変数
	// member variables
	// ========================================================================
	GameSprite[] img,btn;
	bool[]				 isBtnLock;
	float				 c_updateCnt;
	/// <summary>
	/// Shake amount per button: set to 0.25 on landing, then counted down to 0 at one unit per
	/// second, scaling the random position offset.
	/// </summary>
	float[]				 brnkCnt=new float[3]{0,0,0};
	int					 demoStep;

	// ------------------------------------------------------------------------
	void Awake(){
		// 各種システムの起動
		// activate each system
		GameObject gobj=GameObject.Find ("AdfurikunUtility");
		AdfurikunUtility	c_adfuri=gobj.GetComponent<AdfurikunUtility>();
		c_adfuri.showBannerAd(0);

		// 空のコンポーネントにスプライトを登録し描画させる
		// To make GameSprite render as a sprite, additional components are needed.
		float	size=0.75f;
		img=new GameSprite[1+3+1];	// background/lock marks
		img[IMG_BG]=new GameSprite("bg_titl","Back",new Vector3(0,0,0),null,null);
		img[IMG_BG].setScale(size);
		img[IMG_BG].setAlpha(0);
		isBtnLock=new bool[3+1];
		btn=new GameSprite[3+1];	// selection of chararactor/hidden commands
		int		dy=-80;
		for(int i=0;i<3;i++){
			// The slot x values are -30, 0 and 30, and DIST_MOVE starts each button 1000 units
			// further right so it can slide in.
			float	x=-30+30*i+DIST_MOVE;
			float	y=40+(dy*i);
			btn[i]=new GameSprite("btn_menu"+i,"Char",new Vector3(x,y,0),null,null);
			// Button 0 is never locked.
			isBtnLock[i]=(i>0) && (GameUtil.getRecord(12)<5);
			if(isBtnLock[i]){
				btn[i].setColor(0xaaaaaa);
				img[1+i]=new GameSprite("i_lock","Char",new Vector3(x,y,-10),null,null);
			}
		}
		isBtnLock[3]=false;
		btn[3]=new GameSprite("i_btn_hm","Char",new Vector3(-180,-200,0),null,null);
		btn[3].setAlpha(0);
		c_updateCnt=0;
		demoStep=0;
	}

	// ------------------------------------------------------------------------
	void OnDestroy(){
		// スプライトの破棄
		// destroy sprites
		img=GameSprite.DestroyAry(img);
		btn=GameSprite.DestroyAry(btn);
	}
	
	// ------------------------------------------------------------------------
	void Update(){
		GameUtil.playBGM("bgm_titl");
		// ------------------------------------
		// デモ表示用のキャラバレット制御
		for(int i=0;i<3;i++){
			// Only buttons that have already landed shake.
			if(demoStep<=i){continue;}
			brnkCnt[i]=GameUtil.MoveTowards(brnkCnt[i],0,Time.deltaTime);
			float nx=-30+30*i+GameUtil.rnd(-5,5)*brnkCnt[i];
			float ny=40+GameUtil.rnd(-5,5)*brnkCnt[i];
			int dy=-80;
			btn[i].setPosXY(nx,ny+(dy*i));
		}

		// ------------------------------------
		// デモ表示
		if(demoStep<3){
			// The fade completes at 0.25 s (0.25*4=1), the same moment the slides are allowed to
			// begin.
			float	alpha=Mathf.Min(1,c_updateCnt*4);
			img[IMG_BG].setAlpha(alpha);
			btn[3].setAlpha(alpha);
			int		gx=-30+30*demoStep;
			int		gy=40;
			int		dy=-80;
			// The slide speed is 3000 units/s, so the 1000-unit trip takes about a third of a
			// second; when this call returns true, the button counts as landed.
			if((c_updateCnt>0.25f)
			&& btn[demoStep].MoveTowards(new Vector2(gx,gy+(dy*demoStep)),Time.deltaTime*DIST_MOVE*3)
			){
				brnkCnt[demoStep]=0.25f;
				GameUtil.playSE("se_explosion");
				demoStep++;
			}
			// lockマーク
			for(int i=0;i<btn.Length;i++){
				// Lock marks follow their buttons; button 3 is never locked, so img[4] is never
				// read.
				if(!isBtnLock[i]){continue;}
				float	x=btn[i].getPosX();
				float	y=btn[i].getPosY();
				img[1+i].setPosXY(x,y);
			}
			c_updateCnt+=Time.deltaTime;
			// No input is read during the intro.
			return;
		}

		// ------------------------------------
		// dialog表示中
		if(p_main.updateDlg()){return;}

		// ------------------------------------
		// 選択を受け付ける状態
		for(int i=0;i<btn.Length;i++){
			int	x=(int)btn[i].getPosX();
			int	y=(int)btn[i].getPosY();
			int	w=btn[i].getWidth();
			int	h=btn[i].getHeight();
			if(isBtnLock[i]){
				btn[i].setColor(0xaaaaaa);
			}else{
				if(GameUtil.isTouchEventCenter(GameUtil.TOUCH_END,x,y,w,h)){
					switch(i){
					case 0:
						GameUtil.playSE("se_explosion");
						p_main.changeScene(1);
						break;
					case 1:
						GameUtil.playSE("se_explosion");
						GameUtil.setRecord(10,1);
						p_main.changeScene(4);
						break;
					case 2:
						GameUtil.playSE("se_explosion");
						GameUtil.setRecord(10,2);
						p_main.changeScene(4);
						break;
					case 3:
						GameUtil.playSE("se_btn_ok");
						Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
						break;
					}
					// Leaves the loop so that no other button is processed in the same frame after
					// a release.
					break;
				}else if(GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS,x,y,w,h)){
					btn[i].setScale(1.2f);
					btn[i].setColor(0xaaaaaa);
					// A press resets the idle timer, which postpones the pulse.
					c_updateCnt=0;
				}else{
					btn[i].setScaleGo2One(Time.deltaTime);
					btn[i].setColor(0xffffff);
				}
			}
		}
		// After 4 s without presses, each following half second pulses the next button. At 5.3 s,
		// ct=2.6, so sel=2 and the phase is 0.6. At 6 s, sel=4, which is out of range, so the
		// timer restarts.
		if(4.0f<=c_updateCnt){
			float	ct=(c_updateCnt-4.0f)*2;
			int		sel=(int)ct;
			if(sel>=btn.Length){
				sel=0;
				c_updateCnt=0;
			}else{
				float	rx=1.2f;
				ct%=1.0f;
				// The scale rises linearly from 1 to 1.2 over the first half of each cycle and
				// falls back over the second half. With phase 0.6, sx=1.2-0.2*2*0.1=1.16.
				float	sx=(ct<0.5f)?1+(rx-1)*2*ct:rx-(rx-1)*2*(ct-0.5f);
				if(!isBtnLock[sel]){btn[sel].setScale(sx);}
			}
		}
		c_updateCnt+=Time.deltaTime;
	}
}
