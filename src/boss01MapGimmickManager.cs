/*
 * Registers itself as the shared instance on Awake and owns the ordered list of floor gimmicks. It
 * numbers them by array position, raises or lowers all of them at once, and finds the one farthest
 * from a target.
 */
using UnityEngine;

public class boss01MapGimmickManager : MonoBehaviour 
{
	public boss01MapGimmick[] m_gimmick;

	private static boss01MapGimmickManager m_instance = null;

	public static boss01MapGimmickManager instance
	{
		get { return m_instance; }
	}

	/// <summary>
	/// Returns null instead of throwing when the index is out of range or the array is unset.
	/// </summary>
	public boss01MapGimmick this[ int _i ]
	{
		get
		{
			if( m_gimmick != null )
			{
				if( _i >= 0 && _i < m_gimmick.Length )
				{
					return m_gimmick[_i];
				}
			}
			return null;
		}
	}

	public boss01MapGimmick[] GimmickArray {
		get {
			return m_gimmick;
		}
	}

	void Awake()
	{
		m_instance = this;
	}

	void Start () 
	{
		int i = 0;
		foreach (boss01MapGimmick gimmick in m_gimmick)
		{
			// No becomes each gimmick's array index, which also offsets its sound ID.
			gimmick.No = i;
			++i;
		}
	}

	void Update () 
	{		
	}

	public void GimmickStart()
	{
		foreach (boss01MapGimmick gimmick in m_gimmick)
		{
			gimmick.UpStart();
		}
	}
	
	public void GimmickEnd()
	{
		foreach (boss01MapGimmick gimmick in m_gimmick)
		{
			gimmick.DownStart();
		}
	}

	public boss01MapGimmick GetFarGimmick( Transform _target, bool _ignore_end )
	{
		boss01MapGimmick ret_g = null;

		if( _target != null )
		{
			// Returns null when the target is null or when every gimmick is skipped as ended; on a
			// tie the earlier gimmick in the array is kept, because the comparison is strict.
			float distance = float.MinValue;
			Vector3 target_pos = _target.position;
			
			foreach (boss01MapGimmick gimmick in m_gimmick)
			{
				if( _ignore_end == false )
				{
					if( gimmick.isEnd == true )
					{
						continue;
					}
				}
				
				Vector3 pos = gimmick.transform.position;
				
				float tmp = MathUtil.GetCircleDistance( pos, target_pos );
				
				if( tmp > distance )
				{
					distance = tmp;
					ret_g = gimmick;
				}
			}
		}

		return ret_g;
	}
}
