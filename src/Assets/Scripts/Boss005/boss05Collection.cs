/*
 * Holds the Inspector-filled list of gimmicks and exposes the last instance to run Awake through a
 * static accessor, which is null before any Awake.
 */
using UnityEngine;

/// <summary>
/// ボス005のマップにあるギミック(痺れ装置)の一覧.
/// </summary>
public class boss05Collection : MonoBehaviour
{
	public boss05GimmickControl[]	GimmickArray;		//Inspector

	private static boss05Collection m_instance = null;
	public static boss05Collection instance
	{
		get { return m_instance; }
	}

	void Awake()
	{
		m_instance = this;
	}
}
