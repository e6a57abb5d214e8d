using UnityEngine;

/// <summary>
/// 回転オブジェクト
/// </summary>
public class RotateObject : MonoBehaviour {
	
	public float rotateSpeed_x;
	public float rotateSpeed_y;
	public float rotateSpeed_z;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		float rotate_x = rotateSpeed_x;
		float rotate_y = rotateSpeed_y;
		float rotate_z = rotateSpeed_z;
		// Angles are in degrees per frame, not per second. At 60 fps a speed of 1 is 60°/s.
		transform.Rotate(rotate_x,rotate_y,rotate_z);
	}
}
