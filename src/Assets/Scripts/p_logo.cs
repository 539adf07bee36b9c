/*
 * Plays a splash sequence: one logo for two seconds with a jingle started once at 0.5 s, a second
 * logo from 2 s to 3.5 s, then a switch to scene 0.
 */
using UnityEngine;

public class p_logo : MonoBehaviour
{
    /** ロゴ表示までの時間 */
    const float TIME_HM = 2.0f;

    /** IPロゴ表示までの時間 */
    const float TIME_IP = 1.5f;

    /** 画像 */
    GameSprite[] img;

    /** 経過時間 */
    float c_updateCnt;

    /// <summary>
    /// Stays true until the jingle has started, so it plays only once.
    /// </summary>
    bool jglTkt;

    /* ***********************************************************************
     * 初期化処理
     * ***********************************************************************
     * @return none
    */
    void Awake()
    {
        // 画像
        img = new GameSprite[3];
        // A 480 × 1440 rectangle drawn behind both logos.
        img[0] = GameSprite.fillRect(GameSprite.Prefabs.Back, new Vector3(0, 0, 0), 480, 1440);
        img[1] = new GameSprite("sgn_hmlogo", GameSprite.Prefabs.Char, new Vector3(0, 0, 0), null, null);
        img[1].setScale(0.75f);
        img[2] = new GameSprite("iplogo", GameSprite.Prefabs.Char, new Vector3(0, 0, 0), null, null);
        img[2].setScale(0.75f);
        img[2].setActive(false);
        jglTkt = true;


    }

    /* ***********************************************************************
     * 終了処理
     * ***********************************************************************
     * @return none
    */
    void OnDestroy()
    {
        // 画像
        img = GameSprite.DestroyAry(img);
    }

    /* ***********************************************************************
     * 更新処理
     * ***********************************************************************
     * @return none
    */
    void Update()
    {
        if (jglTkt && c_updateCnt > 0.5f) {
            jglTkt = false;
            GameUtil.playJGL("se_hmlogo");
        }

        // Both flags come from the same counter, so the first logo hides as the second appears.
        img[1].setActive(c_updateCnt < TIME_HM);
        img[2].setActive(c_updateCnt > TIME_HM);

        // 次のシーンへ
        if (c_updateCnt > TIME_HM + TIME_IP) {
            // The switch comes TIME_HM + TIME_IP = 3.5 seconds after start.
            p_main.changeScene(0);
        }

        // 経過時間
        c_updateCnt += Time.deltaTime;
    }
}
