/*
 * Grows the object's scale without limit. Every axis equals StartSize plus Speed times the seconds
 * since Restart, so StartSize 1 and Speed 2 give 4 after 1.5 s.
 */
using UnityEngine;

/// <summary>
/// サイズ制御
/// </summary>
public class ObjectScale : MonoBehaviour {
	public float StartSize = 1.0f;
	public float Speed = 1.0f;
	
	private float StartTime;

	void Start () {
		
		Restart();
	}
	
	// スタート時間
	public void Restart () {
		StartTime = Time.time;
	}
	
	void Update () {
		float interval = ( Time.time - StartTime )*Speed;
		float interval_y = ( Time.time - StartTime )*Speed;
		float interval_z = ( Time.time - StartTime )*Speed;

		transform.localScale = new Vector3(interval + StartSize,interval_y + StartSize,interval_z + StartSize);
	}
}
