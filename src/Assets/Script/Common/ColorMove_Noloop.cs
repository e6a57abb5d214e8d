/*
 * Blends the material color once from colorStart to colorEnd. Color.Lerp clamps, so after 1/speed
 * seconds (2 s at speed 0.5) the color stays at colorEnd until Restart.
 */
using UnityEngine;

public class ColorMove_Noloop : MonoBehaviour {
	
	public Color colorStart = Color.red;
	public Color colorEnd   = Color.green;
	public float speed		= 1.0f;
	private float StartTime;

	void Start () {
		
		Restart();
	}
	
	// スタート時間
	public void Restart () {
		StartTime = Time.time;
	}
	
	void Update () {
		float interval = ( Time.time - StartTime ) * speed;
		renderer.material.color = Color.Lerp(colorStart, colorEnd, interval);
	}
}
