using UnityEngine;

public class p_menu : MonoBehaviour {
	// ========================================================================
	// 定数定義
	// const defines
	// ========================================================================
	const float DIST_MOVE=1000;
	const int   IMG_BG=0,IMG_LOCK=1;

	// ========================================================================
	// メンバ変数
	// member variables
	// ========================================================================
	GameSprite[] img,btn;
	bool[]				 isBtnLock;
	float				 c_updateCnt;
	float[]				 brnkCnt=new float[3]{0,0,0};
	int					 demoStep;

	// ------------------------------------------------------------------------
	void Awake(){
		// 各種システムの起動
		// activate each system
		GameObject gobj=GameObject.Find ("AdfurikunUtility");
		AdfurikunUtility	c_adfuri=gobj.GetComponent<AdfurikunUtility>();
		c_adfuri.showBannerAd(IMG_BG);

		// 空のコンポーネントにスプライトを登録し描画させる
		// To make GameSprite render as a sprite, additional components are needed.
		float	size=0.75f;
		img=new GameSprite[1+3+1];	// background/lock marks
		img[IMG_BG]=new GameSprite("bg_titl","Back",new Vector3(0,0,0),null,null);
		img[IMG_BG].setScale(size);
		img[IMG_BG].setAlpha(0);
		isBtnLock=new bool[3+1];
		btn=new GameSprite[3+1];	// selection of chararactor/hidden commands
		int		d0=-80;
		for(int i0=0;i0<3;i0++){
			float	x0=-30+30*i0+DIST_MOVE;
			float	y0=40+(d0*i0);
			btn[i0]=new GameSprite("btn_menu"+i0,"Char",new Vector3(x0,y0,0),null,null);
			isBtnLock[i0]=(i0>0) && (GameUtil.getRecord(12)<5);
			if(isBtnLock[i0]){
				btn[i0].setColor(0xaaaaaa);
				img[1+i0]=new GameSprite("i_lock","Char",new Vector3(x0,y0,-10),null,null);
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
		for(int i0=0;i0<(3);i0++){
			if(demoStep<=i0){continue;}
			brnkCnt[i0]=GameUtil.MoveTowards(brnkCnt[i0],0,Time.deltaTime);
			float nx=-30+30*i0+GameUtil.rnd(-5,5)*brnkCnt[i0];
			float ny=40+GameUtil.rnd(-5,5)*brnkCnt[i0];
			int d0=-80;
			btn[i0].setPosXY(nx,ny+(d0*i0));
		}

		// ------------------------------------
		// デモ表示
		if(demoStep<(3)){
			float	alpha=Mathf.Min(1,c_updateCnt*4);
			img[IMG_BG].setAlpha(alpha);
			btn[3].setAlpha(alpha);
			int		d1=-30+30*demoStep;
			int		d2=40;
			int		d0=-80;
			if((c_updateCnt>0.25f)
			&& btn[demoStep].MoveTowards(new Vector2((float)d1,(float)d2+(d0*demoStep)),Time.deltaTime*DIST_MOVE*3)
			){
				brnkCnt[demoStep]=0.25f;
				GameUtil.playSE("se_explosion");
				demoStep++;
			}
			// lockマーク
			for(int i0=0;i0<(btn.Length);i0++){
				if(!isBtnLock[i0]){continue;}
				float	x0=btn[i0].getPosX();
				float	y0=btn[i0].getPosY();
				img[1+i0].setPosXY(x0,y0);
			}
			c_updateCnt+=Time.deltaTime;
			return;
		}

		// ------------------------------------
		// dialog表示中
		if(p_main.updateDlg()){return;}

		// ------------------------------------
		// 選択を受け付ける状態
		for(int i1=0;i1<(btn.Length);i1++){
			int	x3=(int)btn[i1].getPosX();
			int	y3=(int)btn[i1].getPosY();
			int	w3=btn[i1].getWidth();
			int	h3=btn[i1].getHeight();
			if(isBtnLock[i1]){
				btn[i1].setColor(0xaaaaaa);
			}else{
				if(GameUtil.isTouchEventCenter(GameUtil.TOUCH_END,x3,y3,w3,h3)){
					switch(i1){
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
					break;
				}else if(GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS,x3,y3,w3,h3)){
					btn[i1].setScale(1.2f);
					btn[i1].setColor(0xaaaaaa);
					c_updateCnt=0;
				}else{
					btn[i1].setScaleGo2One(Time.deltaTime);
					btn[i1].setColor(0xffffff);
				}
			}
		}
		if(4.0f<=c_updateCnt){
			float	ct=(c_updateCnt-4.0f)*2;
			int		s1=(int)ct;
			if(s1>=btn.Length){
				s1=0;
				c_updateCnt=0;
			}else{
				float	rx=1.2f;
				ct%=1.0f;
				float	sx=(ct<0.5f)?1+(rx-1)*2*ct:rx-(rx-1)*2*(ct-0.5f);
				if(!isBtnLock[s1]){btn[s1].setScale(sx);}
			}
		}
		c_updateCnt+=Time.deltaTime;
	}
}
