/*
 * Scans QR codes from the first camera. Start shows the live feed on this object's renderer,
 * scaled to 480 wide and turned -90 degrees. Update then tries a decode about once a second, and a
 * found result goes into static strQR. Scanning pauses while strQR holds text and resumes once it
 * is set back to null. OnDestroy clears strQR and stops the camera.
 */
using UnityEngine;
using ZXing;


public class QRR : MonoBehaviour {

	public int Width = 320;
	public int Height = 320;
	public BarcodeReader br;
	public int FPS = 30;
	public WebCamTexture webcamTexture;
	public Vector3 baseEuler;

	public static string strQR  = null;
	// Use this for initialization
	void Start () {
		WebCamDevice[] devices = WebCamTexture.devices;

		transform.localPosition=new Vector3(0, 0, -100);

		if (devices.Length > 0)
		{
			webcamTexture = new WebCamTexture(devices[0].name , Width, Height, FPS);
			GetComponent<Renderer>().material.mainTexture = webcamTexture;
			webcamTexture.Play();
			Debug.Log( "QR: w:"+webcamTexture.width + " h:" + webcamTexture.height );
			// Keeps the camera aspect on a 480-wide quad; 640x480 gives 480x360.
			float sh = 480.0f * webcamTexture.height / webcamTexture.width;
			transform.localScale = new Vector3( 480.0f , sh , 1.0f );
			transform.localPosition=new Vector3(0, 0, -100);
		}
		baseEuler = transform.localRotation.eulerAngles;
		transform.localRotation = Quaternion.Euler(baseEuler.x, baseEuler.y, baseEuler.z - 90);


		strQR = null;
		br = new BarcodeReader ();
		// Only QR_CODE is searched, with TryHarder trading speed for accuracy.
		br.Options = new ZXing.Common.DecodingOptions() { TryHarder = true, PossibleFormats=new[]{BarcodeFormat.QR_CODE} };

		c_updateCnt = 0.0f;
	}

	/****************************************************************************/
	void OnDestroy() {
		strQR = null;
		if(webcamTexture != null) {
			webcamTexture.Stop ();
			webcamTexture = null; 
		}
	}

	/****************************************************************************/
	float c_updateCnt;
	void Update () {
		// Decodes only while nothing has been read yet, and at most once per second of accumulated
		// frame time.
		if( strQR == null && c_updateCnt > 1.0f ) {
			strQR = Read();
			Debug.Log( "QR read:" + strQR );
			c_updateCnt = 0.0f;
		}
		c_updateCnt += Time.deltaTime;
	}
	/****************************************************************************/
	public string Read() {
		if(webcamTexture == null) {
			return null;
		}

		int w = webcamTexture.width;
		int h = webcamTexture.height;
		Color32[] p = new Color32[ w * h ];
		int n = 0;
		for( int j = 0 ; j < h ; j++ ) {
			for( int i = 0 ; i < w ; i++ ) {
				// Pixels are stored row by row with i fastest, the w*h layout Decode expects;
				// grayscale above 0.3 becomes white, otherwise black.
				p[n] = ( webcamTexture.GetPixel( i , j ).grayscale > 0.3f ? Color.white : Color.black );
				n++;
			}
		}
		// Decode gives null when no code is found, which keeps scanning going.
		Result res = br.Decode (p, w , h );
		if( res != null ) {
			return res.Text;
		}
		return null;
	}
}
