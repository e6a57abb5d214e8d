/*
 * Tracks which side of a threshold position a watched Transform is on, separately for each enabled
 * axis, and reports when any of those sides changes. Init or the WatchTransform setter supplies
 * the target. Update must then be called repeatedly, as PosTriggerCreatePrefab does each frame,
 * because a change is found only by comparing each axis flag with the one kept from the previous
 * call. Axes that are not watched keep whatever flag they last had.
 */
using UnityEngine;

[System.Serializable]
public class PosTrigger {

	/// <summary>
	/// Although the values are distinct bits, WatchPos returns exactly one of them at a time, so
	/// the flags are compared by equality and never combined.
	/// </summary>
	public enum PosFlg
	{
		Equal	= 1 << 0,
		Up		= 1 << 1,
		Down	= 1 << 2,
	}

	public Transform	m_watchTransform;

	public bool m_xPosWatch;
	public bool m_yPosWatch;
	public bool m_zPosWatch;
	public Vector3 m_thresholdPos = Vector3.zero;

	/// <summary>
	/// Flags start at Equal, so the first Update on a watched axis reports a change unless the
	/// target sits exactly on the threshold.
	/// </summary>
	private PosFlg	m_xPosFlg = PosFlg.Equal;
	private PosFlg	m_yPosFlg = PosFlg.Equal;
	private PosFlg  m_zPosFlg = PosFlg.Equal;

	public PosFlg xPosFlg
	{
		get { return m_xPosFlg; }
	}

	public PosFlg yPosFlg
	{
		get { return m_yPosFlg; }
	}

	public PosFlg zPosFlg
	{
		get { return m_zPosFlg; }
	}

	//--------------------------------------------------------------------//
	/**
	 * @param _watchTransform
	 *  検出対象となるTransform.
	 */
	public Transform WatchTransform
	{
		set { m_watchTransform = value; }
	}

	/// <summary>
	/// Static helper that does nothing when the trigger is null, so callers can pass an unassigned
	/// serialized field.
	/// </summary>
	public static void SetWatchTransform( PosTrigger _obj, Transform _watchTransform )
	{
		if( _obj != null )
		{
			_obj.WatchTransform = _watchTransform;
		}
	}
	//--------------------------------------------------------------------//
	/**
	 *  基本情報の初期化.
	 */
	public void Init( Transform _watchTransform, Vector3 _thresholdPos,
						bool _xPosWatch, bool _yPosWatch, bool _zPosWatch )
	{
		// The stored flags are not reset here, so after retargeting, the next Update compares the
		// new target's sides against the old target's last flags.
		m_watchTransform	= _watchTransform;
		m_thresholdPos		= _thresholdPos;
		m_xPosWatch			= _xPosWatch;
		m_yPosWatch			= _yPosWatch;
		m_zPosWatch			= _zPosWatch;
	}

	/**
	 *  更新.
	 * @return true : 境界が変更されて通知すべきタイミング / false : 変更なし，通知する必要がない
	 */
	public bool Update()
	{
		// Every watched axis is evaluated even after one has already changed, so all flags stay
		// current for the next call.
		bool bChange = false;

		// With no target, Update returns false and leaves every flag as it was.
		if( m_watchTransform != null )
		{
			// X
			if( m_xPosWatch )
			{
				PosFlg _lastXFlg = m_xPosFlg;
				m_xPosFlg = WatchPos( m_watchTransform.position.x, m_thresholdPos.x );
				if( _lastXFlg != m_xPosFlg )
				{
					bChange = true;
				}
			}

			// Y
			if( m_yPosWatch )
			{
				PosFlg _lastYFlg = m_yPosFlg;
				m_yPosFlg = WatchPos( m_watchTransform.position.y, m_thresholdPos.y );
				if( _lastYFlg != m_yPosFlg )
				{
					bChange = true;
				}
			}

			// Z
			if( m_zPosWatch )
			{
				PosFlg _lastZFlg = m_zPosFlg;
				m_zPosFlg = WatchPos( m_watchTransform.position.z, m_thresholdPos.z );
				if( _lastZFlg != m_zPosFlg )
				{
					bChange = true;
				}
			}
		}

		return bChange;
	}

	/// <summary>
	/// Uses exact float comparison. With a threshold of 2, a watched value of 2.5 gives Up and 1.9
	/// gives Down. Only a value exactly equal to 2 gives Equal.
	/// </summary>
	private PosFlg WatchPos( float _watch, float _threshold )
	{
		if( _watch > _threshold )
		{
			return PosFlg.Up;
		}
		else if( _watch < _threshold )
		{
			return PosFlg.Down;
		}
		return PosFlg.Equal;
	}

}
