/*
 * Keeps a boss beam attached to a weapon. Init picks the beam object nearest the weapon's fire
 * point and caches its bullet, laser renderer and beam movement. Update, which must be called
 * every frame, then moves the beam's start and direction to follow the fire point.
 */
using UnityEngine;
/// <summary> ボス用のビーム操作クラス </summary>
public class BossBeamControl {
	private PlayerWeapon Weapon = null;

	private GameObject BeamObj = null;
	private ShotBullet BeamBullet = null;
	private LaserRender BeamRender = null;
	private ShotBulletMoveBeam MoveBeam = null;
	public BossBeamControl(PlayerWeapon _weapon) {
		Weapon = _weapon;
	}
	/// <summary>
	/// 初期化プロセス
	/// </summary>
	public void Init(GameObject[] _obj_Array, float[] _init_width_ary = null) {
		if(_obj_Array == null || Weapon == null) {
			return;
		}

		//! ビームのオブジェクトを探す
		//!=========
		float min_distance = float.PositiveInfinity;
		// Squared distance is enough for choosing the nearest object; if several are equally
		// close, the first stays selected.
		foreach(GameObject o in _obj_Array) {
			Vector3 sub = (Weapon.firePoint.transform.position - o.transform.position);
			float mag = sub.sqrMagnitude;
			if(mag < min_distance) {
				min_distance = mag;
				BeamObj = o;
			}
		}
		//!=========

		//! 探し出したオブジェクトから
		//!=========
		if(BeamObj != null) {
			BeamBullet = BeamObj.GetComponent<ShotBullet>();
			BeamRender = BeamObj.GetComponentInChildren<LaserRender>();
			if(BeamBullet != null) {
				// If the bullet's move process is not a beam movement, MoveBeam stays null and
				// Update does nothing.
				MoveBeam = BeamBullet.MoveProcess as ShotBulletMoveBeam;
			}
			if(_init_width_ary != null) {
				InitLineWidth(_init_width_ary);
			}
		}
		//!=========
	}
	public void InitLineWidth(float[] _width_ary) {
		if(BeamRender != null) {
			BeamRender.InitLineWidth(_width_ary);
		}
	}
	public void Update() {
		// Every cached part must be present; otherwise the beam is not moved.
		if(Weapon != null && BeamObj != null && BeamBullet != null && BeamRender != null && MoveBeam != null) {
			Vector3 pos = Weapon.firePoint.position;
			MoveBeam.StartPos = pos;
			BeamRender.StartPos = pos;
			MoveBeam.Direction = Weapon.firePoint.transform.forward;
		}
	}
	public void StartEndEffect(float _time) {
		if(BeamRender != null) {
			BeamRender.StartEndEffect(_time);
		}
	}
}
