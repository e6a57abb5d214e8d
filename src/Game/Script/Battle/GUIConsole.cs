/*
 * Draws one texture at the screen's top-left in immediate-mode GUI, scaled from a reference
 * resolution.
 */
using UnityEngine;



//コンソールテクスチャ表示用
public class GUIConsole : MonoBehaviour {
	
	public int m_width;
	public int m_height;
	public Texture m_texture;
	public float  m_nativeVerticalResolution = 1200f;
	public float  m_nativeVerticalResolutionHeight = 1200f;
	
	public GUIConsole()
	{
	}
	
	void Start ()
	{
	}
	
	void OnGUI()
	{
		// Maps the reference size to the screen; e.g. a 600-pixel-high screen against 1200 halves
		// the drawn height.
		Vector3 guiMatrix = new Vector3(Screen.width / m_nativeVerticalResolution, Screen.height / m_nativeVerticalResolutionHeight, 1.0f);				
		guiMatrix.z = 1.0f;
		GUI.matrix = Matrix4x4.TRS(new Vector3(0.0f ,0.0f ,0.0f), Quaternion.identity, guiMatrix);
		if (m_texture != null) {
			GUI.DrawTexture(new Rect(0, 0,m_width ,m_height ), m_texture, ScaleMode.StretchToFill ,true);
		}
	}
}
