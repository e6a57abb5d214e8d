using UnityEngine;

/// <summary>
/// 座標移動
/// </summary>
public class ObjectMove_pingpong : MonoBehaviour {

	public float start_x = 10.0f;	//ここで始点から終点までの距離を設定
	public float end_x = 30.0f;		//ここで終点を設定
	float frad;
	float speed = 1.0f;
		
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//移動間隔を設定
		float x = 0.0f;
		frad = frad + Time.deltaTime;
		//sin波で指定の間隔繰り返し移動
		float distance = end_x - start_x;
		// Sine with a period of 2 s, swinging start_x ± distance. For example, 10 and 30 move x
		// between -10 and 30.
		x =start_x + Mathf.Sin(frad * Mathf.PI ) * distance *speed;
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
		
		// Subtracting one full period keeps frad small without changing the sine.
		if ( 2 < frad ) {
			frad = frad - 2;
		}
	}
}
