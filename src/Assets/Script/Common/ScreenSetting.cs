/*
 * Forces landscape-left screen orientation once, when the component starts.
 */
using UnityEngine;

/// <summary>
/// 画面の向き設定
/// </summary>
public class ScreenSetting : MonoBehaviour {
	void Start() {
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}
}
