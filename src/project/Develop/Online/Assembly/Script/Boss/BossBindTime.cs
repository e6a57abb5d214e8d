/*
 * Scales a post-attack bind time by the boss's life state: unchanged at First, 90% at Middle, 80%
 * at Pinch. For example, 2.0 seconds at Pinch becomes 1.6.
 */
using UnityEngine;

public class BossBindTime{
	// Use this for initialization
	public BossBindTime() {

	}
	//! ボス攻撃後のBindTimeの取得処理
	public float GetBindTime(float _time, BossStatus.LifeState _lifeState) {
		float time = _time;
		switch(_lifeState) {
		case BossStatus.LifeState.First:
			time = time * 1.0f; break;	
		case BossStatus.LifeState.Middle:
			time = time * 0.9f; break;	
		case BossStatus.LifeState.Pinch:
			time = time * 0.8f; break;	
		}
		return time;
	}
}//class
