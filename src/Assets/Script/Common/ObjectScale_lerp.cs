/*
 * Scales the object uniformly back and forth between sizeMIN and sizeMAX. It is driven by the
 * global Time.time, so one sweep takes 1/speed seconds. At speed 1 and 2.5 s, the defaults give a
 * scale of 2.
 */
using UnityEngine;

/// <summary>
/// サイズ制御
/// </summary>
public class ObjectScale_lerp : MonoBehaviour {
	//ここでX,Y,Z軸のMIN,MAX ,Speedを設定
	public float sizeMIN = 1f;
	public float sizeMAX = 3f;
	public float speed   = 1f;
	
	void Start () {
		
	}
	
	void Update () {
		//アタッチしてるオブジェクトを時間経過で規定のMIN,MAX値の間を滑らかに変化
		float t_x = Mathf.PingPong(Time.time * speed, 1);
		float t_y = Mathf.PingPong(Time.time * speed, 1);
		float t_z = Mathf.PingPong(Time.time * speed, 1);
		float x = Mathf.Lerp(sizeMIN, sizeMAX, t_x);
		float y = Mathf.Lerp(sizeMIN, sizeMAX, t_y);
		float z = Mathf.Lerp(sizeMIN, sizeMAX, t_z);
		transform.localScale = new Vector3(x,y,z);
	}
}
