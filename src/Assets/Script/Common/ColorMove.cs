/*
 * Swings the renderer's material color back and forth between colorStart and colorEnd, taking
 * duration seconds each way, and can keep the material's current alpha.
 */
using UnityEngine;

public class ColorMove : MonoBehaviour {
	
	public Color colorStart = Color.red;
	public Color colorEnd   = Color.green;
	public float duration   = 1.0F;
	
	public bool ignoreAlpha = false;

	void Start () {
	}
	
	void Update () {
		if ( renderer != null ){
			float _a = renderer.material.color.a;
			// With duration 2 at Time.time 3, PingPong gives 1, so the blend is 0.5.
			float _lerp = Mathf.PingPong (Time.time, duration) / duration;
			Color _c = Color.Lerp (colorStart, colorEnd, _lerp);
			if ( ignoreAlpha ) {
				_c.a = _a;
			}
			renderer.material.color = _c;
		}
	}
}
