/*
 * ShotBullet calls UpdateHit after moving, OnPositionChange from its position setter and Release
 * from OnDestroy; a true result makes ShotBullet run its hit handling with the filled HitResult.
 */
using UnityEngine;

public abstract class ShotHitBase
{
	private ShotBullet m_bullet;

	/// <summary>
	/// 判定を更新します。
	/// </summary>
	/// <returns>何かしらの対象に判定した場合にtrue。</returns>
	public abstract bool UpdateHit(out HitResult _hitResult);

	public ShotHitBase(ShotBullet _bullet)
	{
		m_bullet = _bullet;
	}

	public ShotBullet bullet
	{
		get { return m_bullet; }
	}

	/// <summary>
	/// 位置の変更を検知します。
	/// bullet側の誰がposとを変更したんですかを検知するには、
	/// このクラスでメッセージを受けていたほうが誰の責任かはっきりするし多分バグが少ない。
	/// </summary>
	public virtual void OnPositionChange(Vector3 _newPosition)
	{
		
	}

	public virtual void Release()
	{

	}

	/// <summary>
	/// 判定結果
	/// </summary>
	public struct HitResult
	{
		public Vector3 hitPoint;
		public float distance;
		public GameObject hitObject;
	}
}
