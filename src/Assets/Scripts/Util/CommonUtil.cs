/*
 * Renders a text string into a region of an existing Texture2D. One path draws through a temporary
 * camera and GUIText, then copies back with ReadPixels, and needs an ARGB32 target. The Android
 * paths ask a Java plugin class through JNI to rasterize the text; the newer one converts the
 * returned packed ints to Colors and writes them with SetPixels. The camera path and the newer JNI
 * path end with Apply so the change reaches the texture.
 */
using UnityEngine;

///
/// 共通処理群
/// 
public class CommonUtil
{
	//
	// RenderToTexture
	// 指定のテクスチャへ文字を書き込む
	// テクスチャのフォーマットはARGB32でやること
	// 
	public static void RenderToTextureWindows( Texture2D target, int dst_x, int dst_y, int dst_w, int dst_h, Font font, int fontSize, string text )
	{
		// A wrong format logs a warning and then throws, leaving target untouched.
		if (target.format != TextureFormat.ARGB32) {
			DebugUtil.LogWarning( "InvaildTextureFormat" );
			throw new System.Exception( "InvaildTextureFormat:" + target.format.ToString() );
		}
		// generating temporary camera
		Camera camera = ( new GameObject( "TempCamera", typeof(Camera), typeof(GUILayer) ) ).camera;
		// Layer 31 together with cullingMask int.MinValue, which has only bit 31 set, makes the
		// camera draw only the text object.
		camera.gameObject.layer = 31;
		
		// generating render target
		RenderTexture texture = RenderTexture.GetTemporary( dst_w, dst_h, 0, RenderTextureFormat.ARGB32 );
		
		// generating text
		GameObject textGameObject = new GameObject();
		// Viewport point (0,1) with an UpperLeft anchor places the text's top-left corner at the
		// top-left of the render.
		textGameObject.transform.localPosition = new Vector3( 0, 1, 0 );
		textGameObject.layer = 31;
		GUIText guiText = textGameObject.AddComponent<GUIText>() as GUIText;
		
		// rendering text
		camera.backgroundColor = new Color(0, 0, 0, 0);
		camera.targetTexture = texture;
		camera.cullingMask = int.MinValue;
		guiText.fontSize = fontSize; // アスキーサイズ
		guiText.text = text; // 文字
		guiText.anchor = TextAnchor.UpperLeft;
		if( font != null ) 
		{	// フォントが指定されていたら、セットする。
			guiText.font = font;
		}
		guiText.pixelOffset = new Vector2( 0, 1 );
		camera.Render();
		
		// copying result
		RenderTexture.active = texture;
		// Copies at most dst_w by dst_h pixels from the active render texture into target at
		// (dst_x, dst_y).
		target.ReadPixels( new Rect( 0, 0, Mathf.Min( dst_w, texture.width ), Mathf.Min( dst_h, texture.height ) ), dst_x, dst_y );
		RenderTexture.active = null;
		target.Apply();
		
		// cleanup
		Object.DestroyImmediate( textGameObject, true );
		RenderTexture.ReleaseTemporary( texture );
		Object.DestroyImmediate( camera.gameObject, true );
	}

	/// <summary>
	/// テキストをレンダリングする。（Android用）
	/// </summary>
	/// <param name="target">テキスト描画先</param>
	/// <param name="dst_x">テキスト描画先X</param>
	/// <param name="dst_y">テキスト描画先Y</param>
	/// <param name="dst_w">テキスト画像生成幅</param>
	/// <param name="dst_h">テキスト画像生成高さ</param>
	/// <param name="font">フォント</param>
	/// <param name="fontSize">フォントサイズ</param>
	/// <param name="text">描画するテキスト</param>
	public static void RenderToTextureAndroid( Texture2D target, int dst_x, int dst_y, int dst_w, int dst_h, Font font, int fontSize, string text ) 
	{
		if ( dst_w <= 0 || dst_h <= 0 )
		{
			return;
		}

		//ローカルフレームを追加
		AndroidJNI.PushLocalFrame(0);
		try 
		{
			//CREATE
			System.IntPtr class_ptr = new AndroidJavaClass("com.garnorex.fgun.AndroidPluginUtil").GetRawClass();
			System.IntPtr createTextRasterMethodID = AndroidJNI.GetStaticMethodID(class_ptr, "CreateTextRaster", "(IIILjava/lang/String;)[I");
			// Asks the Java side for dst_w*dst_h packed ARGB ints.
			System.IntPtr cells = AndroidJNI.CallStaticObjectMethod(class_ptr, createTextRasterMethodID, AndroidJNIHelper.CreateJNIArgArray(new object[]{dst_w, dst_h, fontSize, text}));
			int[] pixels = AndroidJNIHelper.ConvertFromJNIArray<int[]>(cells);
			
			Color[] data = new Color[pixels.Length];
			for ( int y = 0; y < dst_h; y++ ) {
				for ( int x = 0; x < dst_w; x++ ) {
					// Source rows are read bottom-up, because Unity textures start at the bottom.
					// Example: dst_w 4, dst_h 2, y 0, x 1 reads index 5 into data[1]; 0x80FF0000
					// gives a≈0.5, r 1, g 0, b 0.
					uint col = (uint)pixels[dst_w * ( dst_h - 1 - y ) + x];
					float a = ( ( col & 0xff000000 ) >> 24 ) / 255f;
					float r = ( ( col & 0x00ff0000 ) >> 16 ) / 255f;
					float g = ( ( col & 0x0000ff00 ) >> 8 ) / 255f;
					float b = ( col & 0x000000ff ) / 255f;
					data[dst_w * y + x] = new Color( r, g, b, a );
				}
			}
			
			target.SetPixels (dst_x, dst_y, dst_w, dst_h, data);
			target.Apply();
		}
		catch ( System.Exception )
		{
		}
		// Runs whether or not the try failed, since any exception above is caught and ignored.
		AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
	}

	//古いやつ
	public static void RenderToTextureAndroidOld( Texture2D target, int dst_x, int dst_y, int dst_w, int dst_h, Font font, int fontSize, string text ) 
	{
		if ( dst_w <= 0 || dst_h <= 0 )
		{
			return;
		}
		
		// Draws the same text three times: at dst_y, and one block height above and below it.
		new AndroidJavaClass( "com.garnorex.fgun.AndroidPluginUtil" ).CallStatic( "CreateTextRasterDirect", target.GetNativeTextureID(), dst_x, dst_y, dst_w, dst_h, fontSize, text );
		new AndroidJavaClass( "com.garnorex.fgun.AndroidPluginUtil" ).CallStatic( "CreateTextRasterDirect", target.GetNativeTextureID(), dst_x, dst_y + dst_h, dst_w, dst_h, fontSize, text );
		new AndroidJavaClass( "com.garnorex.fgun.AndroidPluginUtil" ).CallStatic( "CreateTextRasterDirect", target.GetNativeTextureID(), dst_x, dst_y - dst_h, dst_w, dst_h, fontSize, text );
	}
}
