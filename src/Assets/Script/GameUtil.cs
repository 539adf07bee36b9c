/*
 * Static helpers for a portrait game laid out 480 units wide. It turns touch or mouse input into
 * screen-centred, scaled coordinates and offers hit tests and swipe direction on them. It also
 * provides random numbers with a seed kept between launches, time and format helpers, sound calls
 * routed to SoundManager and switched by record 1, integer and string records in PlayerPrefs, and
 * cached resource and prefab loading. getInstance creates the single component from a prefab. Its
 * Awake fills devW, devH and scale, which the input mapping needs. Its Update refreshes the static
 * touch state once per frame, and the isTouchEvent family reads that state.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class GameUtil : MonoBehaviour {
	public const int TOUCH_NONE  = 0;
	public const int TOUCH_BEGAN = 1;
	public const int TOUCH_PRESS = 2;
	public const int TOUCH_END   = 3;

	public const int TRACK_BGM = 0;
	public const int TRACK_JGL = 1;
	public const int TRACK_SE  = 2;

	public static int     touchEvent;
	public static Vector2 touchBgn;
	public static Vector2 touchPos;
	public static int[,]  TBL_MUSPOS;
	public static bool    isMove = false;

	/// <summary>
	/// World units per screen pixel, chosen so the screen width spans 480 units; for example devW
	/// 1080 gives about 0.444.
	/// </summary>
	public static float scale = 1.0f;
	public  static int devW;
	public  static int devH;
	
	private static GameUtil s_Instance = null;
	
	private static bool    rndInit;

	private static float  lastSeTime = 0.0f;
	private static string lastSeName = null;
	private static System.DateTime UNIX_EPOCH = new System.DateTime( 1970, 1, 1, 0, 0, 0 , System.DateTimeKind.Utc );
	private static int lastSeTrack = 0;
	private static Hashtable htPref = new Hashtable();

	public static int fitX () {
		return 0;
	}
	public static int fitY () {
		float devW = Screen.width;
		float devH = Screen.height;

		// The screen height is measured in 480-wide units, and half of what exceeds a 720-unit
		// layout is returned. For 720x1280: 1280*0.667=853, minus 720 is 133, and half is 66.
		float tmpScale = 480.0f / devW;
		
		int h = (int)( ( devH * tmpScale - 720 ) * 0.5f );
		return h;
	}
	public static int fitTop () {
		float devW = Screen.width;
		float devH = Screen.height;

		float tmpScale = 480.0f / devW;
		// Half the screen height in 480-wide units, which is the top edge in centred coordinates;
		// 720x1280 gives 426.
		int h = (int)( devH * tmpScale * 0.5f );
		
		return h;
	}

	public static int maxH () {
		// 360 is half of the 720-unit layout, so this also reaches the top edge; with the 720x1280
		// example, 360+66=426, matching fitTop.
		return 360 + fitY();
	}

	/*********************************************************************/
	public static GameUtil getInstance() {
		// Built on first use from the prefGU prefab. If the prefab has no GameUtil component, the
		// error is logged and null returned, and the next call instantiates the prefab again.
		if (null == s_Instance) {
			GameObject gobj = (GameObject)Instantiate( Resources.Load( "Prefab/prefGU" ) );
			s_Instance = gobj.GetComponent<GameUtil>();
			if (null == s_Instance) {
				Debug.LogError( "GameUtil getInstance() is null" );
			}
		}
		return s_Instance;
	}
	/*********************************************************************/
	public void Awake() {
		// Screen size and scale are captured here; updateTouchEvent maps positions with these
		// values.
		devW = Screen.width;
		devH = Screen.height;
		scale = 480.0f / devW;
	}
	/*********************************************************************/
	public void Update() {
		updateTouchEvent();
		// One-shot request flag, cleared before starting so the camera starts once per request.
		if( flgWebCamera ) {
			flgWebCamera = false;
			startWebCamera();
			if( wct != null ) {
				Debug.Log( "QR:wct!=null" );
				// The frame at start-up is copied into a new texture on the object named Quad,
				// while startWebCamera puts the live feed on this object's own renderer.
				color32 = wct.GetPixels32();
				Texture2D t2d = new Texture2D( wct.width, wct.height );
				GameObject.Find( "Quad" ).GetComponent<Renderer>().material.mainTexture = t2d;
				t2d.SetPixels32( color32 );
				t2d.Apply();
			}
		}
	}

	/*********************************************************************/
	private static int phase2event( TouchPhase phase ) {

		int sysEvent = TOUCH_NONE;

		// Phases not listed, such as Canceled, fall through as TOUCH_NONE.
		switch ( phase ) {
			case TouchPhase.Began:  sysEvent = TOUCH_BEGAN; break;
			case TouchPhase.Moved: 
			case TouchPhase.Stationary: sysEvent = TOUCH_PRESS; break;
			case TouchPhase.Ended:  sysEvent = TOUCH_END;   break;
		}

		return sysEvent;
	}
	public static void updateTouchEvent() {

		int touchCount = Input.touchCount;

		if ( 0 < touchCount ) {

			// Only the first touch is read; further fingers are ignored.
			Touch tt = Input.GetTouch( 0 );
			touchEvent = phase2event( tt.phase );
			
			// Origin at screen centre, y up, scaled to layout units; with devW 1080 and scale
			// 0.444, pixel x 1080 becomes (1080-540)*0.444=240, so x spans about -240..240.
			touchPos = new Vector2( ( tt.position.x - devW * 0.5f ) * scale,
			                        ( tt.position.y - devH * 0.5f ) * scale );
			Debug.Log( "x:" + touchPos.x + " y:" + touchPos.y );

		}
		else if ( Input.GetMouseButtonUp(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) ) {
			// Release is checked before press, so a click pressed and released within one frame
			// reports TOUCH_END.
			if( Input.GetMouseButtonUp(0) ) {
				touchEvent = TOUCH_END;
			}
			else if( Input.GetMouseButtonDown(0) ) {
				touchEvent = TOUCH_BEGAN;
			}
			else {
				touchEvent = TOUCH_PRESS;
			}
			touchPos = new Vector2( ( Input.mousePosition.x - devW * 0.5f ) * scale,
			                        ( Input.mousePosition.y - devH * 0.5f ) * scale );
		}
		else {
			touchEvent = TOUCH_NONE;
		}

		// The start point is kept for isTouchEventEnd and moveTouchEventDir to compare against.
		if( touchEvent == TOUCH_BEGAN ) {
			touchBgn = touchPos;
			isMove = true;
		}
	}
	/// <summary>
	/// Rectangle test with x,y as the bottom-left corner in centred units, edges inclusive. For
	/// TOUCH_END, both the start and end of the touch must fall inside, so a drag that began
	/// elsewhere does not count.
	/// </summary>
	public static bool isTouchEvent( int touchEvent , int x , int y , int w , int h ) {
		if( touchEvent == TOUCH_END ) {
			return isTouchEventEnd( x , y , w , h );
		}
		return ( isTouchEvent( touchEvent ) && x <= touchPos.x && touchPos.x <= x + w && y <= touchPos.y && touchPos.y <= y + h );
	}
	public static bool isTouchEventEnd( int x , int y , int w , int h ) {
		return (
			isTouchEvent( TOUCH_END ) &&
			x <= touchPos.x && touchPos.x <= x + w && y <= touchPos.y && touchPos.y <= y + h &&
			x <= touchBgn.x && touchBgn.x <= x + w && y <= touchBgn.y && touchBgn.y <= y + h
		);
	}
	public static bool isTouchEventCenter( int touchEvent , int x , int y , int w , int h ) {
		// x,y is the centre here; w/2 is integer division, so w=101 puts the left edge at x-50.
		return ( isTouchEvent( touchEvent , x - w / 2 , y - h / 2 , w , h ) );
	}
	public static bool isTouchEvent( int _touchEvent ) {
		// A BEGAN frame also satisfies a PRESS query, so hold checks react from the first frame.
		// The parameter is the queried event, while the static field is the current one.
		if ( touchEvent == TOUCH_BEGAN && _touchEvent == TOUCH_PRESS) {
			return true;
		}
		return ( touchEvent == _touchEvent );
	}
	public static bool isTouchEventDist( int eventType , int x , int y , float dist ) {
		return ( isTouchEventDist( eventType , new Vector2( x , y ) , dist ) );
	}
	/// <summary>
	/// Circular hit test around pos, inclusive of the radius.
	/// </summary>
	public static bool isTouchEventDist( int eventType , Vector2 pos , float dist ) {
		return ( isTouchEvent( eventType ) &&
		         Vector2.Distance( new Vector2( touchPos.x , touchPos.y ) , pos ) <= dist );
	}
	/// <summary>
	/// Returns 0 down, 1 up, 2 left, 3 right, or -1 when no touch has begun or the movement is
	/// within minDist on both axes. Equal movement on both axes counts as horizontal. For example,
	/// start (0,0), now (10,-30), minDist 20 gives |10|&lt;|30| and y&lt;0, so 0.
	/// </summary>
	public static int moveTouchEventDir(int minDist) {
		if (!isMove) {
			return -1;
		}
		int xl = (int)(touchPos.x - touchBgn.x);
		int yl = (int)(touchPos.y - touchBgn.y);
		int dir = -1;
		if( Mathf.Abs(xl) < minDist && Mathf.Abs(yl) < minDist ) {
			dir = -1;
		}
		else if( Mathf.Abs(xl) < Mathf.Abs(yl) ) {
			if( yl > 0 ) { //U
				dir = 1;
			}
			else { //D
				dir = 0;
			}
		}
		else {
			if( xl < 0 ) { //L
				dir = 2;
			}
			else { //R
				dir = 3;
			}
		}
		return dir;
	}
	public static void resetTouchEvent() {
		// Lets a handler consume the event so later checks in the same frame see nothing.
		touchEvent = TOUCH_NONE;
	}
	/*********************************************************************/
	public static int rnd( int a ) {
		// The first call seeds Random from the stored value, then stores a new seed drawn from
		// that sequence for the next launch. A missing key reads as 0.
		if (!rndInit) {
			int sd = PlayerPrefs.GetInt("rndSeed");
			Random.seed = sd;
			PlayerPrefs.SetInt("rndSeed" , Random.Range( 0 , 10000 ));
			PlayerPrefs.Save();
			rndInit = true;
		}
		// Returns 0 for any a up to 1, including zero and negatives. Otherwise the result is
		// 0..a-1, because the int Random.Range excludes the upper bound.
		if (a <= 1) {
			return 0;
		}
		return Random.Range( 0 , a );
	}
	public static int rnd( int min, int max ) {
		
		// Reversed bounds are swapped, and both ends are inclusive: rnd(3,5) is 3+rnd(3), so 3..5.
		if ( max < min ) {
			int t = min;
			min = max;
			max = t;
		}
		
		return min + rnd( max - min + 1 );
	}
	/*********************************************************************/
	public static int dist( int a , int b ) {
		return ( a > b ? a - b : b - a );
	}
	public static float dist( float a , float b ) {
		return ( a > b ? a - b : b - a );
	}
	public static int abs( int a ) {
		return ( a > 0 ? a : -a );
	}
	/// <summary>
	/// Steps toward zero by speed without crossing it; start -0.3 with speed 0.5 gives 0.2, clamped
	/// to 0.
	/// </summary>
	public static float go2zero( float start , float speed ) {
		float ret = start;
		if( start > 0.0f ) {
			ret -= speed;
			if( ret <= 0.0f ) ret = 0.0f; 
		}
		else {
			ret += speed;
			if( ret >= 0.0f ) ret = 0.0f; 
		}
		return ret;
	}
	public static float MoveTowards( float start , float goal , float maxDistanceDelta ) {
		// Vector2.MoveTowards on the x axis steps toward goal by at most maxDistanceDelta without
		// passing it.
		Vector2 st0 = new Vector2( start , 0.0f );
		st0 = Vector2.MoveTowards( st0 , new Vector2( goal , 0.0f ) , maxDistanceDelta );
		return st0.x;
	}
	/*********************************************************************/
	public static float point2rot(Vector2 p1,Vector2 p2,float baseRot=0) { // p1から見たp2方向の角度(度数)
		// yl holds the x difference and xl the y difference, so Atan2 gets (dy, dx), the angle
		// counter-clockwise from +x. Adding 90 makes right 90, up 180, left 270 and down 0.
		// Because C# % keeps the sign, down-left gives -45, so with baseRot 0 the range is
		// -90..270.
		float yl = p2.x - p1.x;
		float xl = p2.y - p1.y;
		float rot = Mathf.Atan2( xl , yl );
		return (rot*Mathf.Rad2Deg+90+baseRot)%360f;
	}
	/*********************************************************************/
	public static void setScale( GameObject obj , float scl ) {
		obj.transform.localScale = new Vector3( scl , scl , 1.0f );
	}
	/// <summary>
	/// Moves the uniform x/y scale toward 1 by deltaTime per call, clamping at 1 from either side.
	/// The current value is read from the x component.
	/// </summary>
	public static float setScaleGo2One(GameObject obj,float deltaTime) {
		float scl = obj.transform.localScale.x;
		if( scl > 1.0f ) {
			scl -= deltaTime;
			if( scl < 1.0f ) {
				scl = 1.0f;
			}
		}
		else if( scl < 1.0f ) {
			scl += deltaTime;
			if( scl > 1.0f ) {
				scl = 1.0f;
			}
		}
		obj.transform.localScale = new Vector3( scl , scl , 1.0f );
		return scl;
	}
	/*********************************************************************/
	public static int nowSec() {
		long ntime = System.DateTime.Now.Ticks;
		return (int)( ntime / System.TimeSpan.TicksPerSecond );
	}
	public static float nowSecF() {
		long ntime = System.DateTime.Now.Ticks;
		// The division is done on long values, so the result holds whole seconds.
		return (float)( ntime / System.TimeSpan.TicksPerSecond );
	}
	public static int today() {
		System.DateTime pstart = new System.DateTime( 1970 , 1 , 1 , 0 , 0 , 0 );
		System.DateTime pnow = System.DateTime.Now;
		// Whole days between local now and 1970-01-01 00:00, so the count changes at local
		// midnight.
		int cday = ( pnow - pstart ).Days;
		return cday;
	}
	public static int month() {
		System.DateTime pstart = new System.DateTime( 1970 , 1 , 1 , 0 , 0 , 0 );
		System.DateTime pnow = System.DateTime.Now;
		int cday = ( pnow - pstart ).Days;
		// 30.436875 is 365.2425/12, the mean Gregorian month; day 19000 gives 624.
		int cmon = (int)( cday / 30.436875 );
		return cmon;
	}
	public static string set2hhmmss( int sec )
	{
		// Shows hours only when nonzero, and pads minutes and seconds only behind a higher field:
		// 3725 gives "1:02:05", 125 gives "2:05", 7 gives "7".
		int h10 = ( sec / 3600 );
		int m10 = ( sec / 60 ) % 60;
		int s10 = ( sec ) % 60;
		string hstr = "" + h10;
		string mstr = ( ( m10 < 10 && sec >= 60 * 60 ) ? ( "0" + m10 ) : "" + m10 );
		string sstr = ( ( s10 < 10 && sec >= 60 ) ? ( "0" + s10 ) : "" + s10 );
		if( sec >= 60 * 60 ) return ( hstr + ":" + mstr + ":" + sstr );
		if( sec >= 60 )      return ( mstr + ":" + sstr );
		return sstr;
	}

	/*********************************************************************/
	public static bool isCrossRect( Rect rctA , Rect rctB ) {
		// y is treated as the top edge, with height extending downward. Touching edges count as
		// crossing.
		return ( rctA.x <= ( rctB.x + rctB.width ) && rctB.x <= ( rctA.x + rctA.width )
		         && ( rctA.y - rctA.height ) <= rctB.y && rctB.y - rctB.height <= rctA.y );
	}
	public static long unixTime() {
		System.DateTime gmtnow = System.DateTime.Now;
		gmtnow = gmtnow.ToUniversalTime();
		// Converted to UTC before subtracting the UTC epoch, giving whole seconds since 1970.
		return (long)( gmtnow - UNIX_EPOCH ).TotalSeconds;
	}
	/*********************************************************************/
	public static void initSND( string[] sndlist ) {
		// Ensures the GameUtil object exists before SoundManager is set up.
		getInstance();
		SoundManager.getInstance().Init( null, sndlist , false );
	}
	public static void playBGM( string sndname ) {
		// Record 1 works as the sound switch, and getRecord creates it as 0, so playback stays
		// silent until record 1 is set nonzero. Stop calls are not gated.
		if( GameUtil.getRecord( 1 ) == 0 ) {
			return;
		}

		SoundManager.getInstance().BgmPlay( sndname );
	}
	public static void playBGM( string sndname , bool isLoop ) {
		if( GameUtil.getRecord( 1 ) == 0 ) {
			return;
		}

		SoundManager.getInstance().BgmPlay( sndname , isLoop );
	}
	public static void stopBGM() {

		SoundManager.getInstance().BgmStop();
	}
	public static void stopSndAll() {
		SoundManager.getInstance().StopAll();
	}
	public static void playSE( string sndname ) {
		if( GameUtil.getRecord( 1 ) == 0 ) {
			return;
		}
		// Time.time does not change within a frame, so a repeat of the same effect in one frame is
		// dropped.
		if( lastSeTime == Time.time && lastSeName == sndname) {
			return;
		}
		lastSeTime = Time.time;
		lastSeName = sndname;
		// Rotates over tracks 2, 3 and 4, letting up to three effects overlap: successive calls
		// use 2, 3, 4, 2, and so on.
		SoundManager.getInstance().SePlay( TRACK_SE + lastSeTrack , sndname );
		lastSeTrack = ( lastSeTrack + 1 ) % 3;
	}
	public static void playSE( string sndname , int track ) {
		if( GameUtil.getRecord( 1 ) == 0 ) {
			return;
		}

		// An explicit track skips the same-frame check and the rotation.
		SoundManager.getInstance().SePlay( track , sndname );
	}
	public static void stopSE( int track ) {

		SoundManager.getInstance().SeStop( track );
	}
	public static void playJGL( string sndname ) {
		if( GameUtil.getRecord( 1 ) == 0 ) {
			return;
		}

		SoundManager.getInstance().SePlay( TRACK_JGL , sndname );
	}
	/*********************************************************************/
	public static void setRecord( int rid , int val )
	{
		// Written under "DATA_<rid>"; it reaches disk when gameSave calls PlayerPrefs.Save.
		string _key = "DATA_" + rid;
		PlayerPrefs.SetInt( _key , val );
	}
	public static void addRecord( int rid , int val )
	{
		int candidate = getRecord(rid) + val;
		setRecord( rid , candidate );
	}
	public static void addRecord( int rid , int val , int max )
	{
		int candidate = getRecord(rid) + val;
		// Only an upper cap is applied; negative val can go below any limit.
		if( candidate > max ) {
			candidate = max;
		}
		setRecord( rid , candidate );
	}
	public static int getRecord( int rid )
	{
		string _key = "DATA_" + rid;
		// Reading a missing key creates it with 0.
		if ( false == PlayerPrefs.HasKey(_key) )
		{
			PlayerPrefs.SetInt( _key , 0 );
			return 0;
		}
		return PlayerPrefs.GetInt( _key );
	}
	public static void setSRecord( int rid , string str )
	{
		string _key = "SDATA_" + rid;
		PlayerPrefs.SetString( _key , str );
	}
	public static string getSRecord( int rid )
	{
		string _key = "SDATA_" + rid;
		if ( false == PlayerPrefs.HasKey(_key) )
		{
			// A missing string record is created as empty and returned empty.
			PlayerPrefs.SetString( _key , string.Empty );
			return string.Empty;
		}
		return PlayerPrefs.GetString( _key );
	}
	public static void gameSave()
	{
		PlayerPrefs.Save();
	}
	public static void gameLord()
	{
	}
	/*********************************************************************/
	public static Texture streamingAssetsTexture( string filename )
	{
		// パスを作成
		string path = System.IO.Path.Combine(Application.streamingAssetsPath, filename + ".png");
		
		// iOSならば先頭にfile://を付加
		if (!path.Contains("://"))
		{
			path = "file://" + path;
		}
		
		// WWWクラスを使って画像を取得
		WWW www = new WWW(path);
		// Spins until the request finishes, so the texture is complete on return and the frame
		// waits meanwhile.
		while (!www.isDone)
		{
		}
		return www.texture;
	}
	public static Texture wwwTexture( string filename )
	{
		WWW www = new WWW(filename);
		// filename is used as the full URL; the call blocks the same way until the load finishes.
		while (!www.isDone)
		{
		}
		return www.texture;
	}


	/// <summary>
	/// Lines of the last text resource loaded, kept so repeated lookups in one file skip reloading.
	/// </summary>
	static string[] s_strAry = null;
	static string s_lastText = null;

	public static string getTextResouce( string rsc , int texId )
	{
		// Reloads only when a different resource is asked for; on the first call s_lastText is
		// null, so Equals is false.
		if ( false == rsc.Equals(s_lastText) )
		{
			s_strAry = null;
			Resources.UnloadUnusedAssets();
			s_lastText = rsc;
			TextAsset asset = Resources.Load( rsc ) as TextAsset;
			// Split on '\n'; texId is a zero-based line index, and ^ in a line becomes a newline.
			s_strAry = asset.text.Split("\n"[0]);
		}
		string ret = s_strAry[texId];
		ret = ret.Replace("^","\n");
		return ret;
	}
	public static string getTextResouce( string rsc )
	{
		int idx;
		// Resources.Load takes paths without an extension, so ".txt" and anything after it is cut
		// off.
		if( ( idx = rsc.IndexOf(".txt") ) != -1 ) {
			rsc = rsc.Substring(0,idx);
		}
		TextAsset asset = Resources.Load( rsc ) as TextAsset;
		string str = asset.text;
		Resources.UnloadUnusedAssets();
		return str;
	}
	public static GameObject getPrefab( string eftname ) {
		// Each prefab is loaded once and stored deactivated, so every copy from Instantiate starts
		// inactive at the origin and must be activated by the caller.
		if( htPref.ContainsKey( eftname ) == false ) {
			GameObject gobj = Resources.Load( "Prefab/" + eftname , typeof( GameObject ) ) as GameObject;
			gobj.SetActive( false );
			htPref[ eftname ] = gobj;
		}
		GameObject eobj = (GameObject)Instantiate( (GameObject)htPref[ eftname ] , Vector3.zero , Quaternion.identity );
		return eobj;
	}
	/*********************************************************************/
	public static bool flgWebCamera	= false;
	/// <summary>
	/// Live camera texture, shown on this object's renderer once started.
	/// </summary>
	private WebCamTexture wct;
	private Color32[] color32;
	public void startWebCamera() {
		Debug.Log( "QR:startWebCamera" );
		WebCamDevice[] devices = WebCamTexture.devices;
		for( var i = 0; i < devices.Length; i++ ) {
			Debug.Log( "QR:" + devices[i].name );
		}
		// Uses the first listed camera at a requested 320x480 and 30 fps.
		if ( devices.Length > 0 ) {
			int FPS    = 30;
			int width  = 320;
			int height = 480;
			wct = new WebCamTexture( devices[0].name, width, height, FPS );
			GetComponent<Renderer>().material.mainTexture = wct;
			wct.Play();
		}
		else {
			Debug.Log( "QR:devices nothing!!" );
		}
	}
	/*********************************************************************/
}
