/*
 * Scales the object back and forth on each axis between that axis's min and max. All axes share
 * one PingPong value, so they move in step, and one sweep takes 1/speed seconds. For example,
 * speed 1 at countTime 1.5 gives each axis its midpoint.
 */
using UnityEngine;

/// <summary>
/// サイズ再生
/// </summary>
public class ObjScale_loop_deltaTime : MonoBehaviour {
	private float countTime;
	//ここでX,Y,Z軸のMIN,MAX ,Speedを設定
	public float x_MIN = 1f;
	public float x_MAX = 1f;
	public float y_MIN = 1f;
	public float y_MAX = 1f;
	public float z_MIN = 1f;
	public float z_MAX = 1f;
	public float speed = 1f;
	
	void Start () {
		countTime = Time.deltaTime;
	}
	
	void Update () {
		countTime += Time.deltaTime;
		float t_x = Mathf.PingPong(countTime * speed, 1);
		float t_y = Mathf.PingPong(countTime * speed, 1);
		float t_z = Mathf.PingPong(countTime * speed, 1);
		float x = Mathf.Lerp(x_MIN, x_MAX, t_x);
		float y = Mathf.Lerp(y_MIN, y_MAX, t_y);
		float z = Mathf.Lerp(z_MIN, z_MAX, t_z);
		transform.localScale = new Vector3(x,y,z);
	}
}
