/*
 * Turns a direction vector a little toward a target on each call. The caller passes position,
 * target and current direction and gets the same info back with a rotation about their common
 * perpendicular. The angle per call is capped by homingAngle times the frame time, by the
 * remaining angle to the target, and by a lifetime budget of homingMaxTotal.
 */
using UnityEngine;

public sealed class ShotHoming
{
	private WeaponParam m_param;
	/// <summary>
	/// Budget shared across calls; once it reaches zero every returned rotation is the identity.
	/// </summary>
	private float m_angleLife;

	public ShotHoming(WeaponParam _param)
	{
		m_param = _param;
		m_angleLife = _param.homingMaxTotal;
	}

	/// <summary>
	/// ホーミング情報
	/// </summary>
	public struct HomingInfo
	{
		public Vector3 position;
		public Vector3 targetPosition;
		public Vector3 direction;
		public WeaponParam weaponParam;
		public Quaternion rotation;

		public HomingInfo(Vector3 _position, Vector3 _targetPosition, Vector3 _direction, WeaponParam _param)
		{
			position = _position;
			targetPosition = _targetPosition;
			direction = _direction;
			weaponParam = _param;
			rotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// ホーミング情報の更新。
	/// 返値を速度ベクトルに乗算してください(普通の乗算とは違います)。
	/// </summary>
	public HomingInfo UpdateHoming(HomingInfo _src)
	{
		Vector3 targetVector = _src.targetPosition - _src.position;
		Vector3 crossVector = Vector3.Cross(_src.direction, targetVector);
		float angle = (m_param.homingAngle * Time.deltaTime);

		// A direction parallel or opposite to the target, or a zero vector, gives no axis, and
		// _src comes back with the rotation the caller built it with (identity from the
		// constructor).
		if (crossVector == Vector3.zero)
		{
			// これ以上回転できないのでそのまま返す
			return _src;
		}

		float rotAngle = Vector3.Angle(_src.direction, targetVector);
		rotAngle = Mathf.Min(rotAngle, angle);
		// Example: homingAngle 90, a 0.02 s frame, a target 30 degrees off and 100 degrees left
		// turn 1.8 degrees and leave 98.2.
		rotAngle = Mathf.Min(rotAngle, m_angleLife);

		// 回転できる角度の残量を減らす
		m_angleLife -= rotAngle;

		_src.rotation = Quaternion.AngleAxis(rotAngle, crossVector);
		return _src;
	}
}
