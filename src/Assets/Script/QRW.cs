/*
 * Draws a string as a QR code texture. Static set stores the text and size and raises a flag. The
 * next Update of any QRW instance then calls Write, which encodes with ZXing in UTF-8 and puts the
 * pixels on its renderer.
 */
using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

public class QRW : MonoBehaviour {

	public Texture2D tex2d;
	void Start () {
		transform.localPosition=new Vector3(0, 0, -100);
		c_updateCnt = 0.0f;
	}
	void OnDestroy() {
		strQR = null;
	}
	
	float c_updateCnt;
	private static bool execWrite = false;
	private static string strQR;
	private static int w;
	private static int h;
	void Update () {
		if( execWrite == true ) {
			Write( strQR , w , h );
			execWrite = false;
		}
		c_updateCnt += Time.deltaTime;
	}
	/// <summary>
	/// The fields are static, so the write happens on whichever instance updates next.
	/// </summary>
	public static void set( string _str , int _w , int _h ) {
		execWrite = true;
		strQR = _str;
		w = _w;
		h = _h;
	}
	
	/*********************************************************************/
	public void Write( string str , int w , int h ) {
		if( tex2d == null ) {
			// The texture is created on the first write and reused by later writes.
			tex2d = new Texture2D( w , h );
		}
		var writer = new ZXing.BarcodeWriter {
			Format = BarcodeFormat.QR_CODE,
			Options = new QrCodeEncodingOptions {
				Height = h,
				Width = w,
				CharacterSet = "UTF-8"
			}
		};
		var colors = writer.Write( str );
		tex2d.SetPixels32( colors );
		tex2d.Apply();
		GetComponent<Renderer>().material.mainTexture = tex2d;
	}
    
}
