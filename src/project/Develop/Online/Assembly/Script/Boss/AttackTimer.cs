/*
 * Holds one pending boss attack: its number, an optional weapon group and a countdown that Update
 * advances by the frame time.
 */
using UnityEngine;

/// <summary>
/// ボス攻撃1回分の予約. 遅延時間が過ぎると攻撃処理(AttackProc)が毎フレーム呼ばれる.
/// </summary>
public class AttackTimer
{
	private float	m_DelayTime;		//!< 攻撃開始までの残り時間.
	private int		m_AttackNo;			//!< 攻撃番号.
	private int		m_WeaponGroupNo;	//!< 武器グループ(-1:指定なし).

	public AttackTimer( float _delay_time, int _attack_no, int _weapon_group )
	{
		m_DelayTime		= _delay_time;
		m_AttackNo		= _attack_no;
		m_WeaponGroupNo	= _weapon_group;
	}

	/// <summary>攻撃番号.</summary>
	public int AttackNo { get { return m_AttackNo; } }

	/// <summary>武器グループ.</summary>
	public int WeaponGroupNo { get { return m_WeaponGroupNo; } }

	/// <summary>
	/// 時間を進める. 遅延時間を過ぎていれば true.
	/// </summary>
	public bool Update()
	{
		// Stops subtracting once the delay is at or below zero and keeps returning true. For
		// example, a 0.05 delay with 0.033 frames returns false, then true.
		if( m_DelayTime > 0.0f ){
			m_DelayTime -= Time.deltaTime;
		}
		return m_DelayTime <= 0.0f;
	}
}
